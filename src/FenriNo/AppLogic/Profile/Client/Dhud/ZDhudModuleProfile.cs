/*
 * Adds debug menu entries for the profile. One entry schedules a Facebook bind job, and two
 * entries start a coroutine that schedules a job to try adding 20 or 100 xp with "dhud" as its
 * source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JalriNor.Global;
using JalriNor.Global.Dhud;
using JalriNor;

using FenriNo.AppLogic.Progress.Client;

namespace FenriNo.AppLogic.Profile.Client.Dhud
{
	public class ZDhudModuleProfile : ZDhudModule
	{
		protected override void DoSetup ()
		{
			menuBuilder.AddButton("Profile/Bind to FB", null, delegate(object obj)
			{
				ZJobFacebookBind jobFacebookBind = new ZJobFacebookBind();
				jobFacebookBind.Schedule();
			});

			menuBuilder.AddButton("Profile/Add 20 xp", null, delegate(object obj)
			{
				StartCoroutine(CoAddXp(20));
			});

			menuBuilder.AddButton("Profile/Add 100 xp", null, delegate(object obj)
			{
				StartCoroutine(CoAddXp(100));
			});
		}

		/// <summary>
		/// The coroutine waits until the job is fetched but never checks its answer, so a failed
		/// add passes without notice.
		/// </summary>
		IEnumerator CoAddXp(int value) {
			ZJobTryAddXp jobTryAddXp = new ZJobTryAddXp(value, "dhud", null);
			yield return this.ScheduleAndWaitJob(jobTryAddXp);
		}
	}
}
