using System;
using System.Collections;
using FenriNo.AppLogic.Time.Common.Protocol.V1;
using JalriNor.Network.Client;
using JalriNor.Network.Common.Protocol;
using JalriNor.Skeleton;

namespace JalriNor.Global
{
	/// <summary>
	/// The game clock: the device's UTC time moved by the difference to the server's clock found by
	/// the last sync. Before the first sync it is the device's time.
	/// </summary>
	public class ZTimeManager : ZNewGlob<ZTimeManager>
	{
		private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private TimeSpan _serverOffset = TimeSpan.Zero;
		private bool _isSyncing;

		public bool isSynced { get; private set; }

		public DateTime nowUtc
		{
			get { return DateTime.UtcNow + _serverOffset; }
		}

		/// <summary>
		/// Asks the server for its clock, unless a sync is already under way. isSynced turns true
		/// when the answer arrives; a failed request leaves it as it was.
		/// </summary>
		public void TryStartSync()
		{
			if (_isSyncing)
			{
				return;
			}

			_isSyncing = true;
			StartCoroutine(CoSync());
		}

		private IEnumerator CoSync()
		{
			var request = new ZClientSyncTimeRequest { clientTime = ToUnixMilliseconds(DateTime.UtcNow) };
			var job = new ZNetworkJobRequest<ZServerSyncTimeResponse>(request);
			yield return this.ScheduleAndWaitJob(job);

			ZServerSyncTimeResponse response = job.ans.response;
			if (job.ans.isSuccessful && response != null && response.ansCode == ZSimpleAnsCode.ok)
			{
				// The server read its clock about halfway through the round trip: a request sent at
				// 1000 ms, answered with 5000 ms and received at 1200 ms puts the server 3900 ms ahead.
				long receivedAt = ToUnixMilliseconds(DateTime.UtcNow);
				long serverNow = response.serverTime + (receivedAt - response.clientTime) / 2;
				_serverOffset = TimeSpan.FromMilliseconds(serverNow - receivedAt);
				isSynced = true;
			}

			_isSyncing = false;
		}

		private static long ToUnixMilliseconds(DateTime utc)
		{
			return (long) (utc - _unixEpoch).TotalMilliseconds;
		}
	}
}
