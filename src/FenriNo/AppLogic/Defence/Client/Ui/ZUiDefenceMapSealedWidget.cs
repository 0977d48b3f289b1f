using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// A sealed defence map: it becomes usable once unsealed.
	/// </summary>
	public class ZUiDefenceMapSealedWidget : ZUiDefenceMapBaseWidget
	{
		public void Init(ZDefenceMapSealedSettings map)
		{
			SetMap(map);
		}
	}
}
