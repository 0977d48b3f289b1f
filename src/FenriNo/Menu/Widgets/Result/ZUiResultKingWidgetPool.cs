using FenriNo.Common.Utils;
using UnityEngine;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The pool of one king of the result screen, tagged with the opponent id he stands for.
	/// </summary>
	public class ZUiResultKingWidgetPool : ZTaggedPool
	{
		[SerializeField]
		private string _kingId;

		public override string tag
		{
			get { return _kingId; }
		}
	}
}
