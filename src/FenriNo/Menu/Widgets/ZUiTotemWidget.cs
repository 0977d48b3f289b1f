/*
 * Shows a dungeon's rewards as a totem: gold, xp, stars and two orb slots. Setup stores the
 * numbers and mode and applies them at once. Potential mode hides xp and stars, and Results mode
 * shows them unachieved. In Results mode, each time the widget has been shown it animates the gold
 * from zero up to the stored amount, then achieves the first stars one after another.
 */
namespace FenriNo.Menu.Widgets
{

    using AppLogic.Ritual.Client.Ui;
    using AppLogic.Ritual.Common.Profile;
    using Hud;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.Menu.Common;
    using JalriNor.Global;
    using JalriNor.Logic.Actions;

    public class ZUiTotemWidget : ZUiBaseWidget
    {
        public enum Mode
        {
            Potential,
            Results
        }

        [SerializeField]
        private ZUiGoldWidget _goldWidget;

        [SerializeField]
        private GameObject _xpContent;
        [SerializeField]
        private Text _xpText;

        [SerializeField]
        private ZUiOrbSlotWidget _firstSlot;
        [SerializeField]
        private ZUiOrbSlotWidget _secondSlot;

        [SerializeField]
        private ZUiStarWidget[] _starWidgets;

        private Mode _mode;

        private int _firstSlotOrbs;
        private int _secondSlotOrbs;
        private int _gold;
        private int _xp;
        private int _stars;

        protected override void DoDidShow(object context)
        {
            if (_mode == Mode.Results)
            {
                StartCoroutine(CoUpdateStars());
            }
        }

        public void Setup(Mode mode, int gold, int stars, int xp, int firstSlotOrbs, int secondSlotOrbs)
        {
            _mode = mode;
            _gold = gold;
            _stars = stars;
            _xp = xp;
            _firstSlotOrbs = firstSlotOrbs;
            _secondSlotOrbs = secondSlotOrbs;

            ApplySettings();
        }

        private void ApplySettings()
        {
            // Both modes reset every star to unachieved without animation and set the gold value
            // directly; they differ only in showing the xp panel and the star objects.
            switch (_mode)
            {
                case Mode.Potential:
                    {
                        _goldWidget.value = _gold;

                        if (_xpContent != null)
                        {
                            _xpContent.SetActive(false);
                        }
                        for (var i = 0; i < _starWidgets.Length; i++)
                        {
                            _starWidgets[i].Reset(false);
                            _starWidgets[i].gameObject.SetActive(false);
                        }
                        UpdateOrbs();
                    }
                    break;

                case Mode.Results:
                    {
                        _goldWidget.value = _gold;

                        if (_xpContent != null)
                        {
                            _xpContent.SetActive(true);
                        }
                        if (_xpText != null)
                        {
                            // Format "D" writes the plain integer, so 10 shows as 10.
                            _xpText.text = _xp.ToString("D");
                        }

                        for (var i = 0; i < _starWidgets.Length; i++)
                        {
                            _starWidgets[i].Reset(false);
                            _starWidgets[i].gameObject.SetActive(true);
                        }
                        UpdateOrbs();
                    }
                    break;

            }
        }

        private void OnSlotUpdated(ZUiOrbSlotWidget slot)
        {
            UpdateOrbs();
        }

        private void UpdateOrbs()
        {
            // The slots are bound to fresh slot data with id -1 that carries only the stored orb
            // counts.
            _firstSlot.Bind(new ZProfileDataOrbSlot() { id = -1, orbValue = _firstSlotOrbs }, true);
            _secondSlot.Bind(new ZProfileDataOrbSlot() { id = -1, orbValue = _secondSlotOrbs }, true);
        }

        private IEnumerator CoUpdateStars()
        {
            // The gold label already holds the final amount from ApplySettings; this queues an
            // animation from 0 up to it on the gold widget.
            _goldWidget.UpdateValue(0, _gold);

            // Each Achieve is awaited, so stars light in order; the star count must not exceed the
            // star array length, or indexing throws.
            for (int iCStar = 0; iCStar < _stars; iCStar++)
            {
                yield return _starWidgets[iCStar].Achieve();
            }
        }
    }
}
