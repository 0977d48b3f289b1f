/*
 * Answers true when the requested key count is at most the current keys. Otherwise it shows the
 * not-enough-keys popup and answers false after that popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobCheckEnoughKeys: ZJob<ZAnsSimple>
    {
        private int _value;
        
        public ZJobCheckEnoughKeys(int value)
        {
            _value = value;
        }

        protected override void DoExecute()
        {
            // Equal counts pass.
            if (_value <= ZNewGlob<ZConsumablesManager>.instance.currentKeys)
            {
                Fetch(new ZAnsSimple(true));
                return;
            }

            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup("not_enough_keys_popup");
            // The choices made in the popup do not change the answer, which is false once the
            // popup is gone.
            yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown("not_enough_keys_popup"); });

            Fetch(new ZAnsSimple(false));
        }
    }
}
