/*
 * Tagged pool whose tag is a string chosen in the inspector from ZUiPveLevelTag values and
 * reported through the overridden tag property.
 */
using UnityEngine;
using FenriNo.Common.Utils;
using JalriNor;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLevelWidgetPool : ZTaggedPool
    {
        [Space]
        [SerializeField, ZAttStringEnum(typeof(ZUiPveLevelTag), true)]
        private string _tag;

        public override string tag
        {
            get { return _tag; }
        }
    }
}
