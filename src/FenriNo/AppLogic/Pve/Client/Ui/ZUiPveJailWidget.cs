/*
 * Jail widget whose content starts hidden and is toggled with Switch. Each coroutine plays one
 * serialized action, appear or disappear, through the supplied aspect and ends only when that
 * action ends. Callers can yield on them to put hero animations in order.
 */
using System.Collections;
using UnityEngine;
using JalriNor.Global;
using JalriNor.Logic.Actions;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveJailWidget : ZUiBaseWidget
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private ZAction _appearHeroAction;
        [SerializeField] private ZAction _disappearHeroAction;

        protected override void DoInit()
        {
            // Hidden from init until a caller switches it on.
            Switch(false);
        }

        public void Switch(bool switcher)
        {
            _content.SetActive(switcher);
        }

        public IEnumerator CoAppearHero(ZAspectAction aspectAction)
        {
            ZAction actionI = aspectAction.PlayAction(_appearHeroAction);
            yield return this.WaitAction(actionI);
        }

        public IEnumerator CoDisappearHero(ZAspectAction aspectAction)
        {
            ZAction actionI;
            actionI = aspectAction.PlayAction(_disappearHeroAction);
            yield return this.WaitAction(actionI);
        }
    }
}
