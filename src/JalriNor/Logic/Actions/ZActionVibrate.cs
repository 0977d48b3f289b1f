/*
 * Vibrates the device once when the action begins, then ends it at once because nothing is
 * awaited.
 */
using UnityEngine;

namespace JalriNor.Logic.Actions
{
    [ZAttActionEditor("Custom/Vibrate", "action_vibrate")]
    public class ZActionVibrate : ZAction
    {
        protected override void DoBegin()
        {
            Handheld.Vibrate();
            End();
        }
    }
}
