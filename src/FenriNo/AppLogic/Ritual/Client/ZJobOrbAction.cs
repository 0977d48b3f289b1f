/*
 * Checks an orb move between two slot widgets against the current ritual state before running it,
 * and reports whether it ran. DoExecute starts CoCheck, which reads the ritual manager's state and
 * totem slot ids. CoCheck then either runs the subclass's CoExecute directly or first asks for a
 * Yes/No confirmation, and finally fetches a ZAnsSimple. Subclasses supply the actual command in
 * CoExecute; the base version only yields once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client
{
    public abstract class ZJobOrbAction : ZJob<ZAnsSimple>
    {
        /// <summary>
        /// Either widget may be null; CoCheck tests each for null before reading its slotId.
        /// </summary>
        protected ZUiOrbSlotWidget _from;
        protected ZUiOrbSlotWidget _to;

        protected ZJobOrbAction(ZUiOrbSlotWidget from, ZUiOrbSlotWidget to)
        {
            _from = from;
            _to = to;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoCheck());
        }

        protected virtual IEnumerator CoExecute()
        {
            yield return null;
        }

        private IEnumerator CoCheck()
        {
            var ids = ZNewGlob<ZRitualManager>.instance.totemSlotIds;
            // Starts true and turns false only when the player answers No to a confirmation
            // dialog.
            var result = true;
            if (ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.Empty ||
                ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.ReadyToStart ||
                ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.Completed)
            {
                yield return CoExecute();
            }
            else if (ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.Melting)
            {
                // && binds tighter than ||, so this asks whether a non-null source or a non-null
                // target sits in a totem slot while melting.
                if (_from != null && ids.Contains(_from.slotId) || _to != null && ids.Contains(_to.slotId))
                {
                    var messageBox = new ZJobShowMessageBox("ritual_interupt_text",
                        "ritual_interupt_header", ZMessageBoxButtons.YesNo);
                    yield return ScheduleAndWaitJob(messageBox);
                    if (messageBox.ans.dialogResult == ZDialogResult.Yes)
                        yield return CoExecute();
                    else
                        result = false;
                }
                else
                {
                    yield return CoExecute();
                }
            }
            else if (ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.ReadyToContinue ||
                     ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.Interrupted)
            {
                // The free slot is the first totem slot id that differs from stolenSlotId; for ids
                // {3, 5} with stolen 3 it is 5, so only a move touching slot 5 prompts.
                var freeId = ZNewGlob<ZRitualManager>.instance.totemSlotIds.Find(x =>
                    x != ZNewGlob<ZRitualManager>.instance.stolenSlotId);
                if (_from != null && ids.Contains(_from.slotId) && _from.slotId == freeId
                    || _to != null && ids.Contains(_to.slotId)   && _to.slotId == freeId)
                {
                    var messageBox = new ZJobShowMessageBox("ritual_interupt_text",
                        "ritual_continue_header", ZMessageBoxButtons.YesNo);
                    yield return ScheduleAndWaitJob(messageBox);
                    if (messageBox.ans.dialogResult == ZDialogResult.Yes)
                        yield return CoExecute();
                    else
                        result = false;
                }
                else
                {
                    yield return CoExecute();
                }
            }

            // A state matched by none of the branches skips CoExecute; the answer is fetched in
            // every case, after any awaited action finishes.
            Fetch(new ZAnsSimple(result));
        }
    }
}
