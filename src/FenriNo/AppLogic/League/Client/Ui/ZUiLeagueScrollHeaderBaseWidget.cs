/*
 * Fills a row of reward slots from a reward list, then calls a virtual hook. Setup hides every
 * slot and picks a key for each reward from its exact runtime type. It then configures the slots
 * that carry that key and passes its arguments on to DoSetup, which subclasses override.
 */
using System;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Common.Settings;

using FenriNo.AppLogic.Reward.Common.Settings;

using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using JalriNor.Logic.Actions;
using JalriNor.Localization;
using UnityEngine.UI;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueScrollHeaderBaseWidget : ZUiBaseWidget
    {
        [SerializeField] private ZUiLeagueRewardItem[] _leagueRewardItems;

        public void Setup(ZRewardBaseSettings[] rewards, ZLeagueSettings currentLeagueSettings = null, int leagueId = 0, TimeSpan timeLeft = new TimeSpan())
        {
            // Every slot starts hidden, so a slot with no matching reward stays hidden.
            for (var i = 0; i < _leagueRewardItems.Length; i++)
                _leagueRewardItems[i].gameObject.SetActive(false);
            
            for (var i = 0; i < rewards.Length; i++)
            {
                // 3 shown reward items today: gold, gem, chest
                string key = "";
                string chestType = "";
                //разные видить наград
                // так как компонент на ассете свой - то нужно указать какая картинка
                if (rewards[i].GetType() == typeof(ZRewardGoldSettings)) {
                    key = "gold";
                } else if (rewards[i].GetType() == typeof(ZRewardGemSettings)) {
                    key = "gem";
                } else if (rewards[i].GetType() == typeof(ZRewardChestSettings))
                {
                    chestType = ((ZRewardChestSettings)rewards[i]).type;
                    key = "chest";
                    // Needs a slot keyed "chest" that carries a chest skin component, since
                    // Array.Find returns null when nothing matches.
                    Array.Find(_leagueRewardItems, (x) => x.rerwardKey == "chest")
                        .gameObject.GetComponent<ZUiLeagueRewardChestSkin>().Setup(chestType);
                }
                

                // Every slot with the matching key is set up, so slots sharing a key all show the
                // same reward.
                for (var j = 0; j < _leagueRewardItems.Length; j++)
                {
                    //поиск по атрибуту ключа (внутри ассета это тоже есть).
                    if (_leagueRewardItems[j].rerwardKey == key)
                        _leagueRewardItems[j].Setup(rewards[i]);
                }
            }

            // Called after all rewards are placed; callers that pass only rewards get the default
            // values here.
            DoSetup(currentLeagueSettings, leagueId, timeLeft, rewards);

        }

        /// <summary>
        /// The list owner calls this before returning the object to the pool; it stops any
        /// coroutines running on this widget.
        /// </summary>
        public void DropSetup()
        {
            StopAllCoroutines();
        }

        protected virtual void DoSetup(ZLeagueSettings currentLeagueSettings, int leagueId, TimeSpan timeLeft, ZRewardBaseSettings[] rewards) { }
    }
}
