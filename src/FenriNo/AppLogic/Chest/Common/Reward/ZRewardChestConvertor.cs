/*
 * Converts between chest reward strings and chest reward settings.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Reward
{
	public class ZRewardChestConvertor : ZRewardConvertorT<ZRewardChestSettings>
	{
		/// <summary>
		/// Reads the chest type from part 1 and a count range from part 2, then draws a random
		/// count from that range.
		/// </summary>
		public override ZRewardChestSettings CreateFromString(string[] strs)
		{
			var range = ParseRange(strs[2]);
			int count = ZRandomUtility.Range(range.min, range.max);
			string type = strs[1];

			return new ZRewardChestSettings { type = type, count = count };
		}

		/// <summary>
		/// Builds "chest-&lt;lowercased type&gt;-&lt;count&gt;"; for example, type "Gold" with
		/// count 2 gives "chest-gold-2".
		/// </summary>
		public override string GetString(ZRewardChestSettings reward)
		{
			return string.Format("{0}{1}{2}{3}{4}", "chest" , '-', reward.type.ToLower(), '-', reward.count);
		}
	}
}
