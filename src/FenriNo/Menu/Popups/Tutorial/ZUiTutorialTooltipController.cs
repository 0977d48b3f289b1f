/*
 * Sets the tutorial tooltip message on show by looking up the term for the tooltip id passed as
 * context; a null, empty or non-string context uses the term "Message".
 */
using I2.Loc;
using UnityEngine;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups.Tutorial
{
	public class ZUiTutorialTooltipController : ZUiBaseWidget
	{
		[SerializeField]
		private Localize _messageLocalize;

		private string _messageTerm;
		private string _tooltipId;

		protected override void DoWillShow(object context)
		{
			_tooltipId = context as string;
			_messageTerm = string.IsNullOrEmpty(_tooltipId) ? "Message" : ZDialogTextUtils.GetTooltipText(_tooltipId);
			_messageLocalize.Term = _messageTerm;
		}
	}
}
