/*
 * Adds a "League/ForceFinish" menu button whose handler builds a league update job with a true
 * argument, schedules it and waits for it to complete.
 */
using JalriNor;
using JalriNor.Global.Dhud;

namespace FenriNo.AppLogic.League.Client.Dhud
{
    public class ZDhudModuleLeague : ZDhudModule
    {
        protected override void DoSetup()
        {
            menuBuilder.AddButton("League/ForceFinish", null, (a) =>
            {
                var job = new ZJobLeagueUpdate(true);
                this.ScheduleAndWaitJob(job);
            });
        }
    }
}
