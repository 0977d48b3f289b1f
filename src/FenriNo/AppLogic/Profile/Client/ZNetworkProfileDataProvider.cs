/*
 * Queues profile saves for the server so that at most one save job runs at a time. DoSave packs a
 * clone of the current data and the given events into a snapshot and queues it. Process hands the
 * whole queue to a new ZJobSaveProfile and then clears it. On success Process runs again to send
 * the snapshots queued in the meantime. On failure an error box is shown; once it closes, the
 * queue is dropped and the user is logged out.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZNetworkProfileDataProvider : ZProfileDataProvider<ZProfileData>
	{
		List<ZClientSaveProfileRequest.SaveSnapshot> _snapshotsToSave;
		ZIJobSimple _saveJob;

		bool _saveEnabled;

		public ZNetworkProfileDataProvider() {
			_snapshotsToSave = new List<ZClientSaveProfileRequest.SaveSnapshot>();
			_saveEnabled = true;
		}

		protected override void DoSetup() {
			_saveEnabled = true;
		}

		protected override void DoCleanup() {
			_saveEnabled = false;

			_snapshotsToSave.Clear();

			// Ends a running save job so no save stays in progress after cleanup; its end is no
			// failed save, so it shows no error.
			if (_saveJob != null && !_saveJob.isFetched) {
				_saveJob.eventFetch -= OnJobFetched;
				_saveJob.ForceFetch(false);
				_saveJob = null;
			}
		}

		protected override void DoSave(params ZProfileEvent[] events) {
			// Null or empty events create no snapshot, and after cleanup nothing is queued.
			if(!_saveEnabled || events == null || events.Length <= 0)
				return;

			// The clone is taken now, so the snapshot holds the data as it was at this save.
			ZClientSaveProfileRequest.SaveSnapshot snapshot = new ZClientSaveProfileRequest.SaveSnapshot() {
				profile = data.Clone() as ZProfileData,
				events = events.ToList()
			};

			_snapshotsToSave.Add(snapshot);

			// While a job is running, the snapshot only waits in the queue, and OnJobFetched sends
			// it after that job succeeds.
			if (_saveJob == null || _saveJob.isFetched) {
				Process();
			}
		}
		
		void OnJobFetched(ZIJob job) {
			_saveJob.eventFetch -= OnJobFetched;

			if (_saveJob.isSuccessful) {
				Process();
			} else {
				ZJobShowMessageBox jobShowMessageBox = new ZJobShowMessageBox("save_profile_error_text", "save_profile_error_header", ZMessageBoxButtons.Ok);
				jobShowMessageBox.eventFetch += OnJobShowDialogFetch;
				jobShowMessageBox.Schedule();
			}

		}

		void OnJobShowDialogFetch(ZIJob obj) {
			_snapshotsToSave.Clear();
			obj.eventFetch -= OnJobShowDialogFetch;
			ZNewGlob<ZActivityManager>.instance.Logout();
		}

		void Process() {
			if (_snapshotsToSave.Count > 0) {

				if (_saveJob == null || _saveJob.isFetched) {
					// The job gets a copy of the list because the queue is cleared right after
					// scheduling.
					_saveJob = new ZJobSaveProfile(data.id, new List<ZClientSaveProfileRequest.SaveSnapshot>(_snapshotsToSave));
					_saveJob.eventFetch += OnJobFetched;
					_saveJob.Schedule();

					_snapshotsToSave.Clear();
				}
			}
		}
	}
}
