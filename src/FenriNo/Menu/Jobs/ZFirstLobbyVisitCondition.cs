/*
 * A one-shot condition for a job strategy that is true once the profile manager is already
 * initialised at attach time or once a "profile_set" event arrives, and Check returns that state
 * and then resets it.
 */
using FenriNo.Menu.Strategy;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Jobs
{
    public class ZFirstLobbyVisitCondition : ZCondition
    {
        private bool _condition;

        protected override void DoAttach(ZJobStrategy holder)
        {
            this.SubscribeEvent("profile_set", OnProfileSet);
            _condition = ZNewGlob<ZProfileManager>.instance.isInited;
        }

        protected override void DoDetach()
        {
            this.TryUnsubscribeEvent("profile_set", OnProfileSet);
        }

        public override bool Check()
        {
            var ret = _condition;
            // Resetting on read means each profile set satisfies the condition only once.
            _condition = false;
            return ret;
        }

        private void OnProfileSet(ZEventContext eventContext)
        {
            _condition = true;
        }
    }
}
