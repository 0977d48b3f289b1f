/*
 * Serializable profile event that carries a tutorial step number and copies it onto a clone target
 * of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Tutorial.Common.Profile
{
    [Serializable]
    public class ZProfileEventTutorialStepStarted : ZProfileEvent
    {
        public int step;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            // The as-cast yields null for any other target type, so the copy is skipped instead of
            // throwing.
            var c = toObject as ZProfileEventTutorialStepStarted;
            if (c != null) {
                c.step = step;
            }
        }
    }
}
