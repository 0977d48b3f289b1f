/*
 * Maps tutorial step numbers 1 to 18 to factories, and each call creates a new step job.
 * ZTutorialManager looks steps up by number and treats the last enumerated key as the final step.
 * Steps 5, 12, 14, 17 and 18 are written without the Steps.V2 prefix.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Tutorial.Client.Steps.V2;

namespace FenriNo.AppLogic.Tutorial.Client
{
	public class ZTutorialStepFactory
	{
		/// <summary>
		/// A public static field read by ZTutorialManager. Adding a higher key moves the final
		/// step. A missing number makes GetJob fall back to ZJobTutorialStepComplete.
		/// </summary>
		public static Dictionary<int, Func<ZJobBaseTutorialStep>> jobs = new Dictionary<int, Func<ZJobBaseTutorialStep>>()
		{
			{ 1, () => new Steps.V2.ZJobTutorialStep1() },
			{ 2, () => new Steps.V2.ZJobTutorialStep2() },
			{ 3, () => new Steps.V2.ZJobTutorialStep3() },
			{ 4, () => new Steps.V2.ZJobTutorialStep4() },
			{ 5, () => new ZJobTutorialStep5() },
			{ 6, () => new Steps.V2.ZJobTutorialStep6() },
			{ 7, () => new Steps.V2.ZJobTutorialStep7() },
			{ 8, () => new Steps.V2.ZJobTutorialStep8() },
			{ 9, () => new Steps.V2.ZJobTutorialStep9() },
			{ 10, () => new Steps.V2.ZJobTutorialStep10() },
			{ 11, () => new Steps.V2.ZJobTutorialStep11() },
			{ 12, () => new ZJobTutorialStep12() },
			{ 13, () => new Steps.V2.ZJobTutorialStep13() },
			{ 14, () => new ZJobTutorialStep14() },
			{ 15, () => new Steps.V2.ZJobTutorialStep15() },
			{ 16, () => new Steps.V2.ZJobTutorialStep16() },
			{ 17, () => new ZJobTutorialStep17() },
			{ 18, () => new ZJobTutorialStep18() },
		};
	}
}
