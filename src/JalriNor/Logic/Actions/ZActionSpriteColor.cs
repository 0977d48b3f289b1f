/*
 * Lets the base color action read and write the color of the target's SpriteRenderer, so this
 * class only supplies access and the base class drives the change.
 */
using UnityEngine;
using JalriNor.Unity3d;

namespace JalriNor.Logic.Actions
{
    [ZAttActionEditor("UI/Sprite color", "action_sprite_color")]
    public class ZActionSpriteColor : ZActionBaseColor
    {
        protected override Color GetTargetColor(GameObject target)
        {
            return target.GetComponentWithAssert<SpriteRenderer>().color;
        }
    
        protected override void SetTargetColor(GameObject target, Color color)
        {
            target.GetComponentWithAssert<SpriteRenderer>().color = color;
        }
    }
}
