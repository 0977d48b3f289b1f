/*
 * Global sound manager that plays clips by key from a serialized dictionary. One-shots play
 * through a shared common source. Each looped key gets its own child AudioSource, created on first
 * use and cached by key. Fade-ins and fade-outs run as ZActionSfxFade actions on the manager's
 * ZAspectAction. The mute state is kept in player prefs and applied to every source. When a
 * "logout" event arrives, the two lobby loops fade out.
 */
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.Managers
{
    public class ZSfxManager : JalriNor.Skeleton.ZNewGlob<ZSfxManager>
    {
        [SerializeField]
        private float _backgroundMusicScale = 1f;
        private Dictionary<string, AudioSource> _audioSourcesDict = new Dictionary<string, AudioSource>();
        private const string _soundOnKey = "sound_on_key";

        [SerializeField]
        private AudioSource _audioSourceCommon;

        [SerializeField]
        private ActionsCustom.ZActionSfxFade _actionSfxFade;

        [SerializeField]
        private StringAudioClipDictionary _audioClips;

        private JalriNor.Logic.Actions.ZAspectAction _aspectAction;

        public float backgroundMusicScale
        {
            get { return _backgroundMusicScale; }
        }

        public bool isSoundOn
        {
            set
            {
                // Saved as 1 or 0, and applied right away to the common source and every cached
                // looped source.
                int nSave = value ? 1 : 0;
                JalriNor.Global.ZPlayerPrefs.SetInt(_soundOnKey, nSave);
                _audioSourceCommon.mute = !value;
                Array.ForEach(_audioSourcesDict.Values.ToArray(), (source) => { source.mute = !value; });
            }
            get
            {
                // Defaults to 1, so sound is on when nothing has been saved yet.
                int nSave = JalriNor.Global.ZPlayerPrefs.GetInt(_soundOnKey, 1);
                return nSave == 1;
            }
        }

        protected override void DoLoad()
        {
            // Assigning through the setter applies the stored mute state to the sources already
            // present and writes it back to the prefs.
            isSoundOn = JalriNor.Global.ZPlayerPrefs.GetInt(_soundOnKey, 1) == 1;
            _aspectAction = GetComponent<JalriNor.Logic.Actions.ZAspectAction>();
            JalriNor.Global.ZObjectExtEvent.SubscribeEvent(this, "logout", OnProfileLogout);
        }

        protected override void DoUnload()
        {
            JalriNor.Global.ZObjectExtEvent.TryUnsubscribeEvent(this, "logout", OnProfileLogout);
        }

        private void Reset()
        {
            // Unity calls this in the editor when the component is reset, so the clip table starts
            // out empty.
            _audioClips = new StringAudioClipDictionary();
        }


        public void Play(string sfxKey)
        {
            Play(sfxKey, false, 1f, 0f);
        }

        public void Play(string sfxKey, bool loop, float volume, float delay, float fadeInDuration = 0f)
        {
            // Keys with no clip are ignored without any error.
            if (_audioClips.ContainsKey(sfxKey))
            {
                StartCoroutine(CoPlaySfx(sfxKey, loop, volume, delay, fadeInDuration));
            }
        }

        public void Stop(string sfxKey, float fadeOutDuration = 0f)
        {
            // No key check here. CoStopSfx returns early for unknown keys.
            StartCoroutine(CoStopSfx(sfxKey, fadeOutDuration));
        }

        public void SetGlobalVolume(float volumeToSet)
        {
            // Only looped sources that are playing are changed. A stopped cached source keeps its
            // old scale until a fade sets a new one.
            foreach (var pair in _audioSourcesDict)
            {
                if (pair.Value.isPlaying == true)
                {
                    pair.Value.GetComponent<JalriNor.Global.ZSoundVolumeObserver>().volumeScale = volumeToSet;
                }
            }

            _audioSourceCommon.GetComponent<JalriNor.Global.ZSoundVolumeObserver>().volumeScale = volumeToSet;
        }

        public void SetVolume(string sfxKey, float volume)
        {
            if (_audioSourcesDict.ContainsKey(sfxKey) && _audioSourcesDict[sfxKey].isPlaying)
            {
                // Sets AudioSource.volume directly, not the observer's volumeScale, and only while
                // the source plays.
                _audioSourcesDict[sfxKey].volume = volume;
            }
        }

        public float GetTrackDuration(string sfxKey)
        {
            // An unknown key gives 0 seconds.
            float duration = 0f;
            if (_audioClips.ContainsKey(sfxKey))
            {
                duration = _audioClips[sfxKey].length;
            }

            return duration;
        }

        private IEnumerator CoPlaySfx(string sfxKey, bool loop, float volume, float delay, float fadeInDuration)
        {
            // The delay is counted in scaled time by WaitForSeconds, so it also applies to
            // one-shots.
            yield return new WaitForSeconds(delay);

            if (loop == true)
            {
                if (_audioSourcesDict.ContainsKey(sfxKey))
                {
                    // A looped key that is already playing is left alone: it is not restarted and
                    // its volume is not changed.
                    if (_audioSourcesDict[sfxKey].isPlaying == false)
                    {
                        _audioSourcesDict[sfxKey].clip = _audioClips[sfxKey];
                        _audioSourcesDict[sfxKey].loop = true;
                        _audioSourcesDict[sfxKey].volume = volume;

                        JalriNor.Logic.Actions.ZAction actionFade = _aspectAction.PlayAction(_actionSfxFade, "duration", fadeInDuration, "target", _audioSourcesDict[sfxKey].gameObject, "volume_from", 0f, "volume_to", volume);
                        yield return JalriNor.Logic.Actions.ZMonoBehaviourExtAction.WaitAction(this, actionFade);
                    }
                }
                else
                {
                    // The child is named after the key and parented to the manager, so its
                    // position follows the manager.
                    GameObject go = new GameObject("sfx_" + sfxKey)
                    {
                        transform = { parent = transform }
                    };

                    go.AddComponent<AudioSource>();
                    go.AddComponent<JalriNor.Global.ZSoundVolumeObserver>().volumeScale = volume;
                    AudioSource source = go.GetComponent<AudioSource>();
                    source.clip = _audioClips[sfxKey];
                    source.loop = true;
                    // Matches the current mute setting, because sources created later were not
                    // reached by the isSoundOn setter.
                    source.mute = !isSoundOn;
                    _audioSourcesDict.Add(sfxKey, source);

                    // No Play call is made here. Starting the new source is left to the fade
                    // action, which fades from 0 over fadeInDuration.
                    JalriNor.Logic.Actions.ZAction actionFade = _aspectAction.PlayAction(_actionSfxFade, "duration", fadeInDuration, "target", source.gameObject, "volume_from", 0f, "volume_to", volume);
                    yield return JalriNor.Logic.Actions.ZMonoBehaviourExtAction.WaitAction(this, actionFade);
                }
            }
            else
            {
                // One-shots get no fade-in and cannot be stopped one by one.
                _audioSourceCommon.PlayOneShot(_audioClips[sfxKey], volume);
            }
        }

        private IEnumerator CoStopSfx(string sfxKey, float fadeOutDuration)
        {
            AudioSource targetAudioSource = null;
            bool isOneShot = true;


            // A looped source that is playing takes priority. Any other known key falls back to
            // the common source.
            if (_audioClips.ContainsKey(sfxKey))
            {
                if (_audioSourcesDict.ContainsKey(sfxKey) && _audioSourcesDict[sfxKey].isPlaying)
                {
                    targetAudioSource = _audioSourcesDict[sfxKey];
                    isOneShot = false;
                }

                if (isOneShot)
                {
                    targetAudioSource = _audioSourceCommon;
                }
            }

            if (targetAudioSource == null)
            {
                yield break;
            }

            // Fades from 1 to 0 over fadeOutDuration. The coroutine waits for the fade action to
            // finish.
            JalriNor.Logic.Actions.ZAction actionFade = _aspectAction.PlayAction(_actionSfxFade, "duration", fadeOutDuration, "target", targetAudioSource.gameObject, "volume_from", 1f, "volume_to", 0f);
            yield return JalriNor.Logic.Actions.ZMonoBehaviourExtAction.WaitAction(this, actionFade);

            if (isOneShot)
            {
                // Disabling the shared source stops every sound playing on it, so other one-shots
                // are cut off too, not only this key's.
                targetAudioSource.enabled = false;
                targetAudioSource.enabled = true;
            }
        }

        private void OnProfileLogout(JalriNor.Global.ZEventContext eventContext)
        {
            // Both lobby loops fade out over one second. Keys that are not playing fall back to
            // the common source.
            Stop("lobby_background", 1f);
            Stop("lobby_fireplace", 1f);
        }
    }
}
