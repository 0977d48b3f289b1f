/*
 * Result-screen widget that shows a king's name and plays Spine animations for him. PlayAnimation
 * records the requested animation, maps it to an animation name through a serialized dictionary,
 * and plays the spine action with this GameObject as target plus that name and a loop flag, each
 * passed under a string key.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Widgets.Actions;
using JalriNor.Global;
using JalriNor.Logic.Actions;

namespace FenriNo.Menu.Widgets.Result
{
    public class ZUiKingResultAnimationWidget : ZUiBaseWidget
    {
        [SerializeField]
        private Text _textKingName;

        [SerializeField]
        private JalriNor.Logic.Actions.ZAspectAction _aspectAction;

        [SerializeField]
        private ZActionSetSpineAnimation _spineAction;

        [SerializeField] 
        private ZKingAnimationsDictionary _animationsDict;

        /// <summary>
        /// The last animation requested through PlayAnimation, exposed read-only through
        /// currentAnimation.
        /// </summary>
        private ZKingAnimationName _currentAnimation;

        public ZKingAnimationName currentAnimation { get { return _currentAnimation; } }

        public void SetKingName(string kingName)
        {
            _textKingName.text = kingName;
        }

        public void PlayAnimation(ZKingAnimationName kingAnimationName, bool isLoop)
        {
            // Recorded before the action plays, so it holds the requested animation as soon as
            // PlayAnimation is called.
            _currentAnimation = kingAnimationName;
            // Arguments follow the action as key/value pairs: the target GameObject, the mapped
            // animation name and the loop flag.
            _aspectAction.PlayAction(_spineAction, 
                "target", this.gameObject,
                "king_result_animation_name", _animationsDict[kingAnimationName], 
                "king_result_animation_loop", isLoop);
        }
    }
}
