/*
 * Shows the string passed as the show context, or a fixed connecting message when no non-empty
 * string is given.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;

namespace FenriNo.Menu.Popups
{
    public class ZUiLoadingPopupController :  ZUiBaseWidget
    {
        [SerializeField]
        private Text _text;

        protected override void DoWillShow(object context)
        {
            // The as cast gives null for any context that is not a string, which also leads to the
            // default text.
            string text = context as string;

            if (string.IsNullOrEmpty(text))
            {
                text  = "CONNECTING...";    
            }

            _text.text = text;
        }
    }
}
