/*
 * Editor action that asks the global sfx manager to play one keyed sound with the configured
 * volume, loop flag and delay, then ends itself.
 */
using System.Collections;
using UnityEngine;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.Common.Managers;

namespace FenriNo.Common.ActionsCustom
{
    [ZAttActionEditor("Sound/Play sfx", "action_play_sfx")]
    public class ZActionPlaySfxCustom : ZAction
    {
        [SerializeField]
        private float _volume = 1f;

        [SerializeField]
        [JalriNor.ZAttStringEnum(typeof(ZSfxKey), true)]
        private string _sfxKey;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private float _delay;

        protected override void DoBegin()
        {
            RunMainCoroutine(CoPlaySound());
            base.DoBegin();
        }

        protected override void DoEnd()
        {
            base.DoEnd();
        }
        
        private IEnumerator CoPlaySound()
        {
            // The manager handles the delay and skips keys it has no clip for, so this call
            // returns at once.
            ZNewGlob<ZSfxManager>.instance.Play(_sfxKey, _loop, _volume, _delay);

            yield return null;

            // Ends one frame later without waiting for the sound. A delayed sound starts after the
            // action has already finished.
            End();
        }
    }
}
