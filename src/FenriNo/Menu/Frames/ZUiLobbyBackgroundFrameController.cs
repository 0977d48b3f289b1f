/*
 * An empty HUD widget that only inherits ZUiBaseWidget behaviour.
 */
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets.Hud;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Frames
{
    public class ZUiLobbyBackgroundFrameController : ZUiBaseWidget
    {

    }
}
