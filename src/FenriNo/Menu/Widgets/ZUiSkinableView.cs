/*
 * A base widget that only holds a public current skin index.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets
{
    public class ZUiSkinableView : ZUiBaseWidget
    {
        public int currentSkin;
    }
}
