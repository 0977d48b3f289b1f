/*
 * Picks the next chest's type from the profile's chest progress. It returns "gold" when the chest
 * after chestCounter lands on bigChestIndex, and "wooden" otherwise. Before that check it sets
 * bigChestIndex if it is unset, and redraws it in a later block of bigChestRate chests once the
 * counter reaches it. It writes bigChestIndex but never advances chestCounter.
 */
using System;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Logic
{
	public class ZNextChestTypeGeneratorBase : ZINextChestTypeGenerator
	{
	
		private ZChestGeneralSettings _chestGeneralSettings;
		private Func<ZProfileData> _getProfileDataFunc;
			
		public ZNextChestTypeGeneratorBase(
			ZChestGeneralSettings chestGeneralSettings, 
			Func<ZProfileData> getProfileDataFunc
		)
		{
			this._chestGeneralSettings = chestGeneralSettings;
			this._getProfileDataFunc = getProfileDataFunc;
		}
		
		public String Generate()
		{
			var profileData = this._getProfileDataFunc.Invoke();
			
			//initial
			if(profileData.chest.bigChestIndex <= 0)
			{
				profileData.chest.bigChestIndex = ZRandomUtility
					.Range(1, this._chestGeneralSettings.bigChestRate);
			}
			else if(profileData.chest.chestCounter >= profileData.chest.bigChestIndex)
			{
				int currentRangeIndex = 
					(int)((float)profileData.chest.chestCounter 
					/ 
					(float)this._chestGeneralSettings.bigChestRate);
				int bigChestRangeIndex = 
					(int)((float)profileData.chest.bigChestIndex 
					/ 
					(float)this._chestGeneralSettings.bigChestRate);
				// If both fall in the same block, move to the next block; otherwise use the later
				// one. Example with rate 10, counter 7, index 5: both blocks are 0, so the new
				// index is drawn from 10 to 20.
				var nextRangeIndex = 
					currentRangeIndex == bigChestRangeIndex ? 
					currentRangeIndex + 1 : Math.Max(currentRangeIndex, bigChestRangeIndex);
				profileData.chest.bigChestIndex = ZRandomUtility
					.Range(
						nextRangeIndex * this._chestGeneralSettings.bigChestRate,
						(nextRangeIndex + 1) * this._chestGeneralSettings.bigChestRate						
					);
			}

			// The comparison is against the next chest's number, which is the counter plus one.
			if(profileData.chest.bigChestIndex == profileData.chest.chestCounter + 1)
			{
				return "gold";
			}
			else
			{
				return "wooden";
			}
		}
	}
}
