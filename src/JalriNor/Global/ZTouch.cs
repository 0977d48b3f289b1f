/*
 * Holds the state of a single Unity touch in public fields and exposes each one through a
 * property, as the ZITouch type it derives from. Nothing in the class computes or updates these
 * values. Whatever code tracks the touch writes the m-prefixed fields directly, and readers go
 * through the properties. Only curPosition also has a setter.
 */
using System.Collections.Generic;
using JalriNor.Model;
using UnityEngine;
namespace JalriNor.Global {
    /// <summary>
    /// 对Unity 触控的封装
    /// </summary>
    public class  ZTouch : ZITouch{
        /// <summary>
        /// All fields are public and mutable, so the read-only properties below do not stop other
        /// code from changing these values.
        /// </summary>
        public ZTouchState mTouchState;
        public Vector2 mStartPosition;
        public Vector2 mCurPosition;
        public Vector2 mPrevPosition;
        public Vector2 mDposition;
        public float mVelocity;
        public float mVelocityRaw;
        public Vector2 mDirection;
        public Vector2 mDirectionRaw;
        public int mTouchIndex;
        /// <summary>
        /// This field has no initializer, so it stays null until other code assigns it. The path
        /// property returns this same reference, so a caller that adds to that list changes the
        /// stored path.
        /// </summary>
        public List<Vector2> mPath;
        public float mPathLength;
        public float mDuration;
        public int mFingerId;  // ID value of the finger causing the touch
        /// <summary>
        /// Neither filter is created here, and both stay null until assigned elsewhere.
        /// </summary>
        public ZSmoothFilterFloat mVelocityFilter;
        public ZSmoothFilterVector2 mDirectionFilter;
        /// <summary>
        /// 触控状态
        /// </summary>
        public ZTouchState touchState {
            get {
                return mTouchState;
            }
        }
        /// <summary>
        ///触控起始位置
        /// </summary>
        public Vector2 startPosition {
            get {
                return mStartPosition;
            }
        }
        /// <summary>
        /// 触控当前位置
        /// </summary>
        public Vector2 curPosition {
            get {
                return mCurPosition;
            }
            // The setter writes mCurPosition alone. prevPosition, dPosition and the other derived
            // values are not recomputed, so they can disagree with the new position until the
            // tracking code refreshes them.
            set {
                mCurPosition = value;
            }

        }
        /// <summary>
        /// 触控最近一帧位置
        /// </summary>
        public Vector2 prevPosition {
            get {
                return mPrevPosition;
            }
        }
        /// <summary>
        ///触控位置改变差值
        /// </summary>
        public Vector2 dPosition {
            get {
                return mDposition;
            }
        }
        /// <summary>
        ///触控位置改变速度（标准化）
        /// </summary>
        public float velocity {
            get {
                return mVelocity;
            }
        }

        /// <summary>
        ///触控位置改变速度
        /// </summary>
        public float velocityRaw {
            get {
                return mVelocityRaw;
            }
        }
        /// <summary>
        ///  触控方向（标准化）
        /// </summary>
        public Vector2 direction {
            get {
                return mDirection;
            }
        }
        /// <summary>
        ///  触控方向
        /// </summary>
        public Vector2 directionRaw {
            get {
                return mDirectionRaw;
            }
        }
        /// <summary>
        ///获取点击索引值
        /// </summary>
        public int touchIndex {
            get {
                return mTouchIndex;
            }
        }
        /// <summary>
        ///触摸路径点集
        /// </summary>
        public List<Vector2> path {
            get {
                return mPath;
            }
        }

        /// <summary>
        ///触摸路径长度
        /// </summary>
        public float pathLength {
            // pathLength is stored on its own and is not derived from mPath here, so the two match
            // only if the writer updates both.
            get {
                return mPathLength;
            }
        }
        /// <summary>
        ///触摸时长
        /// </summary>
        public float duration {
            get {
                return mDuration;
            }
        }
    }
}
