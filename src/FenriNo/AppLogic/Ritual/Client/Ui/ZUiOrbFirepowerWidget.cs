/*
 * A widget base that holds two serialized text references, `_textTotalFirepower` and
 * `_textLeagueOrbsDelta`. It adds no behaviour of its own to what `ZUiBaseWidget` provides.
 */
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Utils;
using UnityEngine.UI;
using UnityEngine;
using FenriNo.AppLogic.Ritual.Common;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.View;
using JalriNor.Localization;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client.Ui
{
    public class ZUiOrbFirepowerWidget : ZUiBaseWidget
    {
        [SerializeField]
        private Text _textTotalFirepower;
        [SerializeField]
        private Text _textLeagueOrbsDelta;
    }
}
