namespace FenriNo.Jobs
{
	using System.Collections;

	using FenriNo.Menu.Common;
	using FenriNo.Menu.Jobs;

	using JalriNor;
	using JalriNor.Global;
	using JalriNor.Network.Client;
	using JalriNor.Skeleton;

	using UnityEngine;

	/// <summary>
	/// A job that needs the server. Before its work it waits for the current transport to connect;
	/// while it stays offline the job either shows the connection error box and waits again after
	/// Retry (_needShowPopup), or answers unsuccessful at once. The work is an inner job given with
	/// the name of its channel, or a subclass's CoExecute, which leaves its answer in _ans or
	/// fetches it. The answer carries the inner answer as innerAns and succeeds when that one does.
	/// </summary>
	public class ZNetworkJob<TAns> : ZJob<ZNetworkJob<TAns>.Ans> where TAns : ZAns
	{
		public class Ans : ZAns
		{
			public TAns innerAns { get; private set; }

			public override bool isSuccessful
			{
				get { return innerAns != null && innerAns.isSuccessful; }
			}

			public Ans(TAns innerAns)
			{
				this.innerAns = innerAns;
			}
		}

		/// <summary>
		/// Seconds to wait for a connection before the job counts as offline.
		/// </summary>
		private const float _connectionWaitSeconds = 5f;

		protected bool _needCheckInternet = true;

		protected bool _needShowPopup = true;

		protected TAns _ans;

		private readonly ZJob<TAns> _innerJob;

		private readonly string _channelName;

		protected ZNetworkJob()
		{
		}

		public ZNetworkJob(ZJob<TAns> innerJob, string channelName)
		{
			_innerJob = innerJob;
			_channelName = channelName;
		}

		public string channelName
		{
			get { return _channelName ?? GetType().Name; }
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoNetworkExecute());
		}

		/// <summary>
		/// The work of the job; by default the inner job, whose answer becomes _ans.
		/// </summary>
		protected override IEnumerator CoExecute()
		{
			yield return ScheduleAndWaitJob(_innerJob);
			_ans = _innerJob.ans;
		}

		protected void Fetch(TAns ans)
		{
			_ans = ans;
			Fetch(new Ans(ans));
		}

		private IEnumerator CoNetworkExecute()
		{
			if (_needCheckInternet)
			{
				yield return CoWaitConnection();

				while (!ZNetworkTransport.current.isConnected && _needShowPopup)
				{
					this.SendEvent("no_internet_connection_popup", "channel", channelName);

					var messageBox = new ZJobShowMessageBox(ZNetworkTextKeys.networkConnectioErrorPopupText,
						ZNetworkTextKeys.networkConnectioErrorPopupHeader, ZMessageBoxButtons.Retry);
					yield return ScheduleAndWaitJob(messageBox);

					ZNetworkTransport.current.TryConnect();
					yield return CoWaitConnection();
				}

				if (!ZNetworkTransport.current.isConnected)
				{
					Fetch(new Ans(null));
					yield break;
				}
			}

			yield return CoExecute();

			if (!isFetched)
			{
				Fetch(new Ans(_ans));
			}
		}

		private IEnumerator CoWaitConnection()
		{
			var startTime = Time.realtimeSinceStartup;
			while (!ZNetworkTransport.current.isConnected && Time.realtimeSinceStartup - startTime < _connectionWaitSeconds)
			{
				yield return null;
			}
		}
	}
}
