/*
 * Exposes the target's UI Image fillAmount as the float the base action reads through GetValue and
 * writes through SetValue.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Unity3d;

namespace JalriNor.Logic.Actions
{
    [ZAttActionEditor("UI/Fill UI Image", "action_ui_image_fill")]
    public class ZActionUiImageFill : ZActionBaseFloat
    {
        protected override float GetValue(GameObject target)
        {
            return target.GetComponentWithAssert<Image>().fillAmount;
        }
        
        protected override void SetValue(GameObject target, float value)
        {
            target.GetComponentWithAssert<Image>().fillAmount = value;
        }
    }
}
