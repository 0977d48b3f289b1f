using Lean.Pool;
using UnityEngine;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// A pool of UI objects made for one size of their holder; a factory picks the pool by size.
	/// </summary>
	public class ZUiSizedGameObjectPool : LeanGameObjectPool
	{
		[SerializeField]
		private ZUiObjectSize _targetObjectSize;

		public ZUiObjectSize targetObjectSize
		{
			get { return _targetObjectSize; }
		}
	}
}
