/*
 * Fades the volumeScale of a ZSoundVolumeObserver on the target GameObject, starting from a given
 * value. The fade runs over an eased duration toward a target scale. It starts the AudioSource if
 * it is silent and the target is positive. It stops the source when the final scale is zero or
 * less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Logic.Actions;
using JalriNor.Global;
using JalriNor.Unity3d;

namespace FenriNo.Common.ActionsCustom
{
    internal class ZActionSfxFade : ZAction
    {
        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamFloat _volumeFrom;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamFloat _duration;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamGameObject _goSfx;

        [SerializeField]
        private ChangeType _fadeType;

        [SerializeField]
        private ZTimeType _timeType;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamFloat _scale;

        [SerializeField]
        private ZEaseFunc _durationEaseFunc;

        protected override void DoBegin()
        {
            StartCoroutine(CoMain());
        }

        private IEnumerator CoMain()
        {
            float scale = _scale.GetValue(this);
            float duration = _duration.GetValue(this);

            actionTimer.CreateTimePoint(duration, ZTimeType.Game);
            AudioSource sfx = _goSfx.GetValue(this).GetComponentWithAssert<AudioSource>();
            ZSoundVolumeObserver volumeObserver = _goSfx.GetValue(this).GetComponentWithAssert<ZSoundVolumeObserver>();

            float volumeFrom = _volumeFrom.GetValue(this);
            volumeObserver.volumeScale = volumeFrom;

            // A fade toward zero or below never starts playback. A source that is already playing
            // is not restarted.
            if (scale > 0f && sfx.isPlaying == false)
            {
                sfx.Play();
            }

            yield return null;

            if (duration > 0f)
            {
                // Read after it was set to volumeFrom, so for ChangeTo the delta is scale minus
                // volumeFrom. For example, fading from 0 to 0.8 gives 0.8, and a tick with dt 0.5
                // adds 0.4.
                float curScale = volumeObserver.volumeScale;
                float deltaScale = GetDeltaScale(_fadeType, scale, curScale);

                // Waits one more frame before easing starts, so a fade costs two frames beyond its
                // duration.
                yield return null;

                foreach (Tick tick in EnEaseTime(_durationEaseFunc, duration, _timeType))
                {
                    float frameScale = deltaScale * tick.dt;
                    curScale += frameScale;
                    volumeObserver.volumeScale = curScale;

                    yield return null;
                }
            }

            // Snaps to the exact target, which removes drift from summing eased steps. With a zero
            // duration this is the whole fade.
            volumeObserver.volumeScale = scale;

            if (scale <= 0f)
            {
                sfx.Stop();
                // After a fade-out, volumeFrom is restored on the stopped source, so the next play
                // does not start silent.
                volumeObserver.volumeScale = volumeFrom;
            }

            End();
        }

        /// <summary>
        /// ChangeBy treats the target as the delta itself. Any other type gives zero, so the volume
        /// would not move until the final snap.
        /// </summary>
        private float GetDeltaScale(ChangeType fadeType, float scaleTarget, float scaleFrom)
        {
            float deltaScale = 0f;
            switch (fadeType)
            {
                case ChangeType.ChangeTo:
                {
                    deltaScale = scaleTarget - scaleFrom;
                    break;
                }
                case ChangeType.ChangeBy:
                    deltaScale = scaleTarget;
                    break;
            }

            return deltaScale;
        }
    }
}
