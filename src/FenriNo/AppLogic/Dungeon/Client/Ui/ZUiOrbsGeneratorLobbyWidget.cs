/*
 * Lobby widget for the orbs generator. On each UpdateState it reads orb mining progress, value and
 * remaining time from ZDungeonManager. It fills the progress image and shows the orb value once
 * progress reaches 1.0. It also places the door, particles and hint according to whether mining
 * time remains. Clicking schedules a ZJobDevastateOrbsGenerator only when the cached progress is
 * full.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Dungeon.Client.Ui
{
    public class ZUiOrbsGeneratorLobbyWidget : ZUiInteractableWidget, ZIUpdatable
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Ritual.Client.Ui.ZUiOrbWidget _orbWidget;
        [SerializeField]
        private Image _progressImage;

        [SerializeField]
        private GameObject _door;

        [SerializeField]
        private Transform _trDoorOpened;

        [SerializeField]
        private Transform _trDoorClosed;

        [SerializeField]
        private ParticleSystem _particlesLight;
        [SerializeField]
        private ParticleSystem _particleSmoke;

        [SerializeField]
        private GameObject _goHint;

        /// <summary>
        /// Progress cached by the last UpdateState, where 1.0 or more means ready. DoWillShow and
        /// OnClick rely on this cached value rather than reading the manager again.
        /// </summary>
        private float _progress;

        protected override void DoWillShow(object context)
        {
            _orbWidget.value = ZDungeonManager.instance.orbMiningValue;
            // The cached _progress may be stale until the next UpdateState runs.
            _orbWidget.isVisible = _progress >= 1.0f;
        }

        protected override void DoWillHide()
        {
            StopAllCoroutines();
        }
        
        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }

        public void UpdateState()
        {
            _progress = ZDungeonManager.instance.orbMiningProgress;
            _progressImage.fillAmount = _progress;
            
            _orbWidget.value = ZDungeonManager.instance.orbMiningValue;
            _orbWidget.isVisible = _progress >= 1.0f;
          
            SetDoor();      
        }
        
        public void OnClick()
        {
            // Clicks before progress reaches 1.0 do nothing.
            if (_progress >= 1.0f)
            {
                var job = new ZJobDevastateOrbsGenerator();
                job.Schedule();
            }
        }

        private void SetDoor()
        {
            // While mining time remains, the door sits at the closed position with the light,
            // smoke and hint on. Otherwise it moves to the opened position with all of them off.
            if (ZDungeonManager.instance.orbMiningLeftTime.TotalSeconds > 0)
            {
                _door.transform.position = _trDoorClosed.position;
                
                _particlesLight.Play();
                _particleSmoke.Play();
                
                _goHint.SetActive(true);
                return;
            }
            
            _door.transform.position = _trDoorOpened.position;
                
            _particlesLight.Stop();
            _particleSmoke.Stop();
            
            _goHint.SetActive(false);
        }
    }
}
