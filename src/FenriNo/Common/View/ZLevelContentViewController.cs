using UnityEngine;

namespace FenriNo.Common.View
{
	/// <summary>
	/// One look of an object for a range of levels, from minLevel up to (not including) maxLevel;
	/// the owner shows the look whose range holds its value.
	/// </summary>
	public class ZLevelContentViewController : MonoBehaviour
	{
		[SerializeField]
		private int _minLevel;

		[SerializeField]
		private int _maxLevel;

		public int minLevel
		{
			get { return _minLevel; }
		}

		public int maxLevel
		{
			get { return _maxLevel; }
		}
	}
}
