/*
 * A star that can be set instantly or animated. Reset shows or hides the foreground and sets the
 * achieved flag. Achieve and Fail are coroutines that play an action on the foreground, wait for
 * it, then flip the flag. Each animation runs only from the opposite state, so Achieve on an
 * already achieved star ends at once.
 */
using System.Collections;
using UnityEngine;

namespace FenriNo.Menu.Widgets
{
    using JalriNor.Logic.Actions;

    public class ZUiStarWidget : ZUiInteractableWidget
    {
        public bool achived
        {
            get { return _achived; }
        }

        /// <summary>
        /// Sets the world position, then zeroes local z so the star stays in its parent's plane;
        /// the RectTransform is fetched once and cached.
        /// </summary>
        public Vector2 position
        {
            set
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                _rectTransform.position = value;
                _rectTransform.localPosition = new Vector3(_rectTransform.localPosition.x, _rectTransform.localPosition.y, 0);
            }
        }

        [SerializeField]
        private GameObject _foreground;
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _achieveAction;
        [SerializeField]
        private ZAction _failAction;
        private bool _achived;
        private RectTransform _rectTransform;

        public void Reset(bool achived = true)
        {
            _foreground.SetActive(achived);
            _achived = achived;
        }

        public IEnumerator Achieve()
        {
            if (!_achived)
            {
                var action = _aspectAction.PlayAction(_achieveAction, "target", _foreground);
                yield return ZMonoBehaviourExtAction.WaitAction(this, action);
                _achived = true;
            }
        }

        public IEnumerator Fail()
        {
            if (_achived)
            {
                var action = _aspectAction.PlayAction(_failAction, "target", _foreground);
                yield return ZMonoBehaviourExtAction.WaitAction(this, action);
                _achived = false;
            }
        }
    }

}
