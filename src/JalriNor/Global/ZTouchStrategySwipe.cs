using System;
using UnityEngine;

namespace JalriNor.Global {
    /// <summary>
    /// Turns a touch that ends at least minDistance pixels from where it began into a swipe along
    /// the larger of its two axes: (1,0), (-1,0), (0,1) or (0,-1).
    /// </summary>
    public class ZTouchStrategySwipe : ZITouchStrategy {
        public event Action<Vector2> swiped;

        private float _minDistance;

        public ZTouchStrategySwipe(float minDistance) {
            _minDistance = minDistance;
        }

        public void Update(ZITouchStrategyTarget target, float dTime) {
            foreach (var touch in target.touches) {
                if (touch.touchState == ZTouchState.End) {
                    Vector2 offset = touch.curPosition - touch.startPosition;
                    if (offset.magnitude >= _minDistance && swiped != null) {
                        swiped(Mathf.Abs(offset.x) >= Mathf.Abs(offset.y)
                            ? new Vector2(Math.Sign(offset.x), 0f)
                            : new Vector2(0f, Math.Sign(offset.y)));
                    }
                }
            }
        }
    }
}
