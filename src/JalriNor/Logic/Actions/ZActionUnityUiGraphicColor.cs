/*
 * Points the base color action at any UI Graphic on the target, such as an Image or Text, reading
 * and writing its color.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Unity3d;

namespace JalriNor.Logic.Actions
{
    public class ZActionUnityUiGraphicColor : ZActionBaseColor
    {
        protected override Color GetTargetColor(GameObject target)
        {
            return target.GetComponentWithAssert<Graphic>().color;
        }

        protected override void SetTargetColor(GameObject target, Color color)
        {
            target.GetComponentWithAssert<Graphic>().color = color;
        }
    }
}
