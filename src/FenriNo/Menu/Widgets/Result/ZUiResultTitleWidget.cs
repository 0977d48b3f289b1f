using JalriNor.Global;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The victory title of the result screen; the result jobs show it only after a won game.
	/// </summary>
	public class ZUiResultTitleWidget : ZUiBaseWidget
	{
	}
}
