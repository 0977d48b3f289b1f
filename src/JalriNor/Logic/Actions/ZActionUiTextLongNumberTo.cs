/*
 * Shows the long number string the base action passes by replacing the text of the target's UI
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Unity3d;

namespace JalriNor.Logic.Actions
{
    public class ZActionUiTextLongNumberTo : ZActionBaseLongNumberTo
    {
        protected override void SetTargetValue(GameObject target, string strValue)
        {
            target.GetComponentWithAssert<Text>().text = strValue;
        }
    }
}
