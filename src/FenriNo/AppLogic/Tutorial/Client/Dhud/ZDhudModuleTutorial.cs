/*
 * Adds a debug menu button for each tutorial step. Pressing a button resets the tutorial to that
 * step and then logs out.
 */
using System.Collections;
using FenriNo.Common.Managers;
using JalriNor;
using JalriNor.Global;
using JalriNor.Global.Dhud;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Dhud
{
    public class ZDhudModuleTutorial : ZDhudModule
    {
        protected override void DoSetup()
        {
            var categoryPath = "Tutorial/Reset/";

            var steps = ZNewGlob<ZTutorialManager>.instance.GetSteps();
            foreach (var step in steps)
            {
                // Step 3, for example, becomes the path "Tutorial/Reset/Step 3". The step is also
                // passed back as the button's index, which CoReset receives cast to int.
                var stepCategoryPath = string.Format("{0}Step {1}", categoryPath, step);
                menuBuilder.AddButton(stepCategoryPath, step, index => StartCoroutine(CoReset((int)index)));
            }
        }

        private IEnumerator CoReset(int stepIndex)
        {
            ZJobTutorialReset job = new ZJobTutorialReset(stepIndex);
            yield return ZMonoBehaviourExtJob.ScheduleAndWaitJob(this, job);

            // Logout runs only after the reset job has finished.
            ZNewGlob<ZActivityManager>.instance.Logout();
        }
    }
}
