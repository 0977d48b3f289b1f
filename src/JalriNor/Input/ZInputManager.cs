/*
 * Tracks touches and drives touch strategies. Each frame Update calls ReadTouches and then updates
 * the strategies of every enabled layer, with the manager as their target. ReadTouches keeps one
 * ZTouch per finger id across frames, so a finger's object builds up its path, duration and
 * filtered speed and direction, while the touches list is rebuilt every frame. Strategies are kept
 * per layer, and a layer runs only after EnableLayer.
 */
using System.Collections.Generic;
using JalriNor.Global;
using JalriNor.Input.Enum;
using JalriNor.Model;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Input {
    /// <summary>
    /// Follows the fingers on the screen each frame and hands them to the touch strategies of the
    /// enabled layers. Layers start disabled.
    /// </summary>
    public class ZInputManager : ZNewGlob<ZInputManager>, ZITouchStrategyTarget {
        /// <summary>
        /// Smoothing factor used by both the speed filter and the direction filter of every touch.
        /// </summary>
        private const float _filterFactor = 0.5f;

        /// <summary>
        /// A set, so enabling a layer twice is the same as once, and a single DisableLayer turns it
        /// off.
        /// </summary>
        private readonly HashSet<ZInputLayer> _enabledLayers = new HashSet<ZInputLayer>();
        private readonly Dictionary<ZInputLayer, List<ZITouchStrategy>> _strategies = new Dictionary<ZInputLayer, List<ZITouchStrategy>>();
        /// <summary>
        /// Keyed by finger id and kept across frames; a touch leaves it in the frame after it
        /// ended.
        /// </summary>
        private readonly Dictionary<int, ZTouch> _activeTouches = new Dictionary<int, ZTouch>();
        /// <summary>
        /// Only the touches seen this frame, rebuilt by each ReadTouches.
        /// </summary>
        private readonly List<ZITouch> _touches = new List<ZITouch>();

        public List<ZITouch> touches {
            get { return _touches; }
        }

        public void EnableLayer(ZInputLayer layer) {
            _enabledLayers.Add(layer);
        }

        public void DisableLayer(ZInputLayer layer) {
            _enabledLayers.Remove(layer);
        }

        public bool IsEnabledLayer(ZInputLayer layer) {
            return _enabledLayers.Contains(layer);
        }

        public void AddStrategy(ZInputLayer layer, ZITouchStrategy strategy) {
            if (!_strategies.ContainsKey(layer)) {
                _strategies[layer] = new List<ZITouchStrategy>();
            }
            // No duplicate check: a strategy added twice is updated twice per frame.
            _strategies[layer].Add(strategy);
        }

        public void RemoveStrategy(ZInputLayer layer, ZITouchStrategy strategy) {
            if (_strategies.ContainsKey(layer)) {
                // List.Remove takes out only the first occurrence, so a strategy added twice needs
                // two calls.
                _strategies[layer].Remove(strategy);
            }
        }

        private void Update() {
            ReadTouches(Time.deltaTime);

            // The dictionary and each list are copied before the loop, so a strategy may add or
            // remove strategies during its Update without an enumeration exception.
            foreach (var pair in new List<KeyValuePair<ZInputLayer, List<ZITouchStrategy>>>(_strategies)) {
                if (IsEnabledLayer(pair.Key)) {
                    foreach (var strategy in new List<ZITouchStrategy>(pair.Value)) {
                        // Every strategy gets the same frame time and reads the touches through
                        // this manager.
                        strategy.Update(this, Time.deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// A touch that ended is reported in the frame it ended and forgotten in the next one.
        /// </summary>
        private void ReadTouches(float dTime) {
            _touches.Clear();
            // Touches that ended last frame are dropped before new input is read, so an ended
            // touch is reported in exactly one frame, and a finger id that Unity reuses later
            // starts over as a new Begin touch.
            foreach (var fingerId in new List<int>(_activeTouches.Keys)) {
                if (_activeTouches[fingerId].touchState == ZTouchState.End) {
                    _activeTouches.Remove(fingerId);
                }
            }

            for (int it = 0; it < UnityEngine.Input.touchCount; it++) {
                Touch unityTouch = UnityEngine.Input.GetTouch(it);
                ZTouch touch;
                // A finger seen for the first time starts in Begin and skips Move, so its delta,
                // speed and direction keep their default values in that frame.
                if (!_activeTouches.TryGetValue(unityTouch.fingerId, out touch)) {
                    touch = new ZTouch {
                        mTouchState = ZTouchState.Begin,
                        mFingerId = unityTouch.fingerId,
                        mTouchIndex = it,
                        mStartPosition = unityTouch.position,
                        mCurPosition = unityTouch.position,
                        mPrevPosition = unityTouch.position,
                        mPath = new List<Vector2> { unityTouch.position },
                        mVelocityFilter = new ZSmoothFilterFloat(_filterFactor),
                        mDirectionFilter = new ZSmoothFilterVector2(_filterFactor)
                    };
                    _activeTouches[unityTouch.fingerId] = touch;
                } else {
                    // Move runs even when the finger stays still, so the duration grows and the
                    // path gets a point with a zero delta.
                    Move(touch, unityTouch.position, dTime);
                    // Ended and Canceled both become End; every other phase becomes Exist.
                    touch.mTouchState = unityTouch.phase == TouchPhase.Ended || unityTouch.phase == TouchPhase.Canceled
                        ? ZTouchState.End
                        : ZTouchState.Exist;
                }
                _touches.Add(touch);
            }
        }

        private void Move(ZTouch touch, Vector2 position, float dTime) {
            touch.mPrevPosition = touch.mCurPosition;
            touch.mCurPosition = position;
            touch.mDposition = touch.mCurPosition - touch.mPrevPosition;
            touch.mDuration += dTime;
            touch.mPath.Add(position);
            // Sums the per-frame steps, so the path length is never shorter than the straight
            // distance from start to current position.
            touch.mPathLength += touch.mDposition.magnitude;
            // The zero-time guard avoids a division by zero; for example, 10 pixels in 0.02
            // seconds gives a raw speed of 500 pixels per second.
            touch.mVelocityRaw = dTime > 0f ? touch.mDposition.magnitude / dTime : 0f;
            touch.mVelocity = touch.mVelocityFilter.Update(touch.mVelocityRaw);
            touch.mDirectionRaw = touch.mDposition.normalized;
            // Normalized again after filtering so mDirection has unit length, or stays zero when
            // there was no movement.
            touch.mDirection = touch.mDirectionFilter.Update(touch.mDirectionRaw).normalized;
        }
    }
}
