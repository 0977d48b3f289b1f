/*
 * Plays the end-of-league sequence for the league the player finishes in. It compares the new
 * league type with the current league held by the league manager. It may show a person dialog,
 * then shows the finish popup and waits for it to close. Next comes a promotion popup if the
 * league changed, or a league-lost dialog if it did not. Finally each chest reward is opened in
 * turn. Every step waits for the previous one, so only one popup or dialog is active at a time
 * before success is fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Jobs;
using FenriNo.Skeleton;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Jobs.League
{
    public class ZJobLeagueFinish : ZJob<ZAns>
    {
        private ZLeagueSettings.Type _type;
        private ZRewardBaseSettings[] _rewards;
        private int _rank;
        private int _orbs;

        /// <summary>
        /// Holds the dialog key for each league type used when the player stays in the same league.
        /// A type without an entry makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<ZLeagueSettings.Type, string> _specialDialogs;

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public ZJobLeagueFinish(ZLeagueSettings.Type type, ZRewardBaseSettings[] rewards, int rank, int orbs)
        {
            _type = type;

            _rank = rank;
            _orbs = orbs;

            _rewards = rewards;

            _specialDialogs = new Dictionary<ZLeagueSettings.Type, string> {
                { ZLeagueSettings.Type.Wooden, "dialog_league_lost_wooden" },
                { ZLeagueSettings.Type.Bronze, "dialog_league_lost_bronze" },
                { ZLeagueSettings.Type.Silver, "dialog_league_lost_silver" },
                { ZLeagueSettings.Type.Gold, "dialog_league_lost_gold" },
                { ZLeagueSettings.Type.Diamond, "dialog_league_lost_diamond" },

                { ZLeagueSettings.Type.Dwarfs, "dialog_league_lost_dwarfs" },
                { ZLeagueSettings.Type.Miners, "dialog_league_lost_miners" },
                { ZLeagueSettings.Type.Dragons, "dialog_league_lost_dragons" }
            };
        }

        /// <summary>
        /// Stops the sequence, so a forced fetch (a logout) shows none of its later steps.
        /// </summary>
        protected override void DoForceFetch(ZAns ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();
        }

        private IEnumerator CoExecute()
        {
            // The current league's settings id is cast to the enum, so the comparisons below rely
            // on ids matching the enum's values.
            var prevTypeIndex = (ZLeagueSettings.Type)ZNewGlob<ZLeagueManager>.instance.leagueData.currentLeagueSettings.id;
            // The person dialog appears when the new type is lower in enum order, or when both are
            // Diamond. For example, previous Gold and new Silver shows it, while Gold to Gold does
            // not.
            if (_type < prevTypeIndex || ((_type == prevTypeIndex) && (prevTypeIndex == ZLeagueSettings.Type.Diamond)))
            {
                ZNewGlob<ZLeagueManager>.instance.TryShowPersonDialog(false);
            }

            var finishPopup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.leagueFinishPopup);
            finishPopup.GetComponent<ZUiLeagueFinishPopupController>().ApplySettings(_type, _rewards, _rank, _orbs);

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.leagueFinishPopup));

            // This runs for any change, up or down. For example, Bronze to Silver passes (Silver,
            // Bronze) to the promotion popup.
            if (_type != prevTypeIndex)
            {
                var promotionPopup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.leaguePromotionPopup);
                promotionPopup.GetComponent<ZUiLeaguePromotionPopupController>().ApplySettings(_type, prevTypeIndex);

                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.leaguePromotionPopup));
            }

            // A league left unchanged gets the league-lost dialog keyed by its type.
            if (_type == prevTypeIndex)
            {
                var dialogJob = new ZJobShowDialog(_specialDialogs[_type]);
                yield return ScheduleAndWaitJob(dialogJob);
            }

            // Only chest rewards are opened here; other reward kinds are skipped by this job.
            var rewards = from x in _rewards
                          where (x as ZRewardChestSettings) != null
                          select (ZRewardChestSettings)x;

            foreach (var rewardInfo in rewards)
            {
                // A chest reward with count 3 becomes a list of three identical chest types,
                // opened in a single job.
                var openBoxJob = new ZJobChestOpenMany(
                    Enumerable.Repeat(rewardInfo.type, rewardInfo.count).ToList());
                yield return ScheduleAndWaitJob(openBoxJob);
            }

            Fetch(new ZAnsSimple(true));
        }
    }
}
