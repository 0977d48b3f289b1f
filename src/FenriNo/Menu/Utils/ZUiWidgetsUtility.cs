using UnityEngine;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// The controller components of the views by key. Each returns null when the view list has
	/// no view with that key or the view has no controller of that type.
	/// </summary>
	public static class ZUiWidgetsUtility
	{
		public static TController GetScreenController<TController>(string screenName) where TController : Component
		{
			return GetController<TController>(ZNewGlob<ZUiManager>.instance.GetScreen(screenName));
		}

		public static TController GetPopupController<TController>(string popupName) where TController : Component
		{
			return GetController<TController>(ZNewGlob<ZUiManager>.instance.GetPopup(popupName));
		}

		public static TController GetFrameController<TController>(string frameName) where TController : Component
		{
			return GetController<TController>(ZNewGlob<ZUiManager>.instance.GetFrame(frameName));
		}

		private static TController GetController<TController>(ZUiBaseWidget view) where TController : Component
		{
			return view == null ? null : view.GetComponent<TController>();
		}
	}
}
