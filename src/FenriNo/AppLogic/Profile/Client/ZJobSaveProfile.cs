/*
 * Saves a batch of profile snapshots for one user to the server. The outer job runs JobInner
 * inside a network job tagged "profile_save" and turns a failed network job into a false answer.
 * After a successful save it waits two seconds before fetching, which spaces out back-to-back
 * saves. JobInner sends the request, with 30 as the second argument, and answers true only when a
 * response arrives with ansCode ok.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Jobs;
using JalriNor;
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZJobSaveProfile : ZJobSimple<ZAnsSimple>
	{
		/// <summary>
		/// The delay is in seconds and applies only after a successful save; a failure is fetched
		/// right away.
		/// </summary>
		const float _delayBetweenSave = 2f;

		string _userId;
		List<ZClientSaveProfileRequest.SaveSnapshot> _snapshots;

		Coroutine _executeCoroutine;

		public ZJobSaveProfile(string userId, List<ZClientSaveProfileRequest.SaveSnapshot> snapshots) {
			_userId = userId;
			_snapshots = snapshots;
		}

		protected override void DoExecute() {
			StartCoroutine(CoExecute());
		}

		protected override ZAnsSimple CreateForceFetchAns(bool ansCode) {
			return new ZAnsSimple(ansCode);
		}

		IEnumerator CoExecute() {
			ZNetworkJob<ZAnsSimple> networkJob = new ZNetworkJob<ZAnsSimple>(new JobInner(_userId, _snapshots), "profile_save");
			yield return ScheduleAndWaitJob(networkJob);
			// If the network job failed, innerAns is not used and the answer is false.
			ZAnsSimple result = networkJob.ans.isSuccessful ? networkJob.ans.innerAns : new ZAnsSimple(false);
			if (result.code) {
				yield return new WaitForSeconds(_delayBetweenSave);
			}

			Fetch(result);
		}

		class JobInner : ZJobSimple<ZAnsSimple>
		{
			string _userId;
			List<ZClientSaveProfileRequest.SaveSnapshot> _snapshots;

			Coroutine _executeCoroutine;

			public JobInner(string userId, List<ZClientSaveProfileRequest.SaveSnapshot> snapshots) {
				_userId = userId;
				_snapshots = snapshots;
			}

			protected override void DoExecute() {
				_executeCoroutine = StartCoroutine(CoExecute());
			}

			/// <summary>
			/// Stops the coroutine when the job is fetched from outside, so the coroutine cannot
			/// call Fetch a second time.
			/// </summary>
			protected override void DoFetch(ZAnsSimple ans) {
				if (_executeCoroutine != null) {
					StopCoroutine(_executeCoroutine);
				}
			}

			protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob) {
				if (_executeCoroutine != null) {
					StopCoroutine(_executeCoroutine);
				}
			}

			protected override ZAnsSimple CreateForceFetchAns(bool ansCode) {
				return new ZAnsSimple(ansCode);
			}

			IEnumerator CoExecute() {
				ZClientSaveProfileRequest request = new ZClientSaveProfileRequest() {
					userId = _userId,
					snapshots = _snapshots
				};

				ZNetworkJobRequest<ZServerSaveProfileResponse> networkRequest = new ZNetworkJobRequest<ZServerSaveProfileResponse>(request, 30);
				yield return ScheduleAndWaitJob(networkRequest);
				bool success = false;

				// A null answer or response leaves success false, so a missing reply counts as a
				// failed save.
				if (networkRequest.ans != null)
				{
					ZServerSaveProfileResponse response = networkRequest.ans.response;
					if (response != null && response.ansCode == ZServerSaveProfileResponse.AnsCode.ok)
					{
						success = true;
					}
					else
					{
						success = false;
					}
				}

				Fetch(new ZAnsSimple(success));
			}
		}
	}
}
