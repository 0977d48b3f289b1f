/*
 * Tutorial variant of ZJobShowEvents, created by the strategy that ZJobBaseTutorialStep registers.
 * It sets the base _sequence list to five coroutine factories: lobby sound, dialogs, level events,
 * upgrade events and ritual events, in that order.
 */
using System.Collections.Generic;
using FenriNo.Menu.Jobs;

namespace FenriNo.AppLogic.Tutorial.Jobs
{
    public class ZJobTutorialShowEvents : ZJobShowEvents
    {
        public ZJobTutorialShowEvents()
        {
            _sequence = new List<System.Func<System.Collections.IEnumerator>>
                        {
                                CoPlayLobbySfx,     
                                CoShowDialogs,     
                                CoShowLevelEvents,  // By level
                                CoShowUpgradesEvents, // By upgrade          
                                CoShowRitualEvents
                        };
        }
    }
}
