/*
 * Ork monster view that names its GameObject after its room position. Each time a grade is set, it
 * gives the grade's sprite animation a random frame offset.
 */
using FenriNo.Common.Utils.SpriteAnimation;
using FenriNo.Settings.Dungeon;
using JalriNor.Model;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZMonsterOrkViewController : ZMonsterBaseViewController<ZMonsterOrkSettings>
    {
        protected override void DoInit(ZMonsterOrkSettings settings)
        {
            gameObject.name = string.Format("ork_{0}", settings.positionInRoom);
        }
        
        protected override void DoSetGrade(int grade)
        {
            // desync animation
            var ztAnimationController = levelViewController.current.gameObject.GetComponent<ZSpriteAnimationController>();
            // The offset is drawn again on every SetGrade call and applies to the sprite animator
            // on the grade's current object.
            ztAnimationController.frameOffset = ZRandomUtility.Range(0, 25);
        }
    }
}
