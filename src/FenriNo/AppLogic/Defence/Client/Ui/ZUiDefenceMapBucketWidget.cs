using FenriNo.AppLogic.Defence.Client.Localization;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using JalriNor;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// The bucket a map is dropped into to sell it: the player confirms, the map is sold, and the
	/// sealed maps and the slots are refreshed whatever the answer. The base map cannot be sold.
	/// </summary>
	public class ZUiDefenceMapBucketWidget : ZUiDefenceMapSlotBaseWidget
	{
		public override bool CanSet(ZUiDefenceMapBaseWidget widget)
		{
			if (!isInteractable || widget.defenceMap == null || widget is ZUiDefenceMapUnsealedWidget &&
			    widget.slot is ZUiDefenceMapSlotDefenceWidget &&
			    ((ZUiDefenceMapSlotDefenceWidget)widget.slot).baseMapWidget == widget)
			{
				return false;
			}

			return true;
		}

		public override ZIJob GetSetJob(ZUiDefenceMapBaseWidget widget)
		{
			var sell = new ZJobSequenceBreakable(
				new ZJobConfirmAction(ZDefenceTextKeys.sellMapMessage, ZDefenceTextKeys.sellMapTitle,
					ZMessageBoxButtons.YesNo, ZDialogResult.Yes),
				new ZJobDefenceMapSell(widget.defenceMap));

			return new ZJobSequenceUnbreakable(sell,
				new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(new ZProfileCmdDefenceMapsSealedUpdate()),
				new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedSlotsUpdated>(new ZProfileCmdDefenceUnsealedSlotsUpdate()),
				new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceUnsealingSlotUpdate()));
		}

		/// <summary>
		/// Nothing lies in the bucket, so nothing is let go.
		/// </summary>
		public override ZIJob GetResetJob()
		{
			return new ZJobSequenceBreakable();
		}
	}
}
