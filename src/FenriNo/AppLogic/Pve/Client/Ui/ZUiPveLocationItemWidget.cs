/*
 * Location item widget that exposes one inspector-set Vector3 through levelWidgetPosition and has
 * no other behaviour.
 */
using UnityEngine;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using JalriNor.Global;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLocationItemWidget : ZUiBaseWidget
    {
        [SerializeField] private Vector3 _levelPosition;

        public Vector3 levelWidgetPosition
        {
            get { return _levelPosition; }
        }
    }
}
