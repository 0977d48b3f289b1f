/*
 * Converts between star reward strings and star reward settings.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Reward
{
	public class ZRewardStarConvertor : ZRewardConvertorT<ZRewardStarSettings>
	{
		/// <summary>
		/// Reads a count range from part 1 and draws a random count from it.
		/// </summary>
		public override ZRewardStarSettings CreateFromString(string[] strs)
		{
			var range = ParseRange(strs[1]);
			int count = ZRandomUtility.Range(range.min, range.max);

			return new ZRewardStarSettings { count = count };
		}

		/// <summary>
		/// Builds "star-&lt;count&gt;"; for example, count 5 gives "star-5".
		/// </summary>
		public override string GetString(ZRewardStarSettings reward)
		{
			return string.Format("{0}{1}{2}", "star" , '-', reward.count);
		}
	}
}
