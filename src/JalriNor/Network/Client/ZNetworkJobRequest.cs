/*
 * Sends one request object over a network transport as an asynchronous job and ends with an answer
 * that holds a success flag and the typed response. When the job executes, it subscribes to
 * transport disconnects and to incoming TResponse messages, sends the request and keeps the
 * transaction id it gets back. The first matching response, a disconnect of the same transport, or
 * the timeout fetches the answer, and fetching removes both subscriptions.
 */
namespace JalriNor.Network.Client
{
	using System.Collections;

	using Common.Ext;

	using Global;

	using Skeleton;

	using UnityEngine;

	public class ZNetworkJobRequest <TResponse> : ZJobSimple<ZNetworkJobRequest<TResponse>.Ans> where TResponse : class
	{
		/// <summary>
		/// Result of the job. response stays null on every failure path: not connected,
		/// disconnected, timed out or force-fetched.
		/// </summary>
		public class Ans : ZAnsSimple
		{
			private TResponse _response;

			public TResponse response
			{
				get { return _response; }
			}

			public Ans(bool isSuccessful, TResponse response) : base(isSuccessful)
			{
				_response = response;
			}
		}

		private ZNetworkTransport _transport;

		private object _request;

		private int _transactionId;

		private System.Type _requestType;

		private int _timeout;

		public ZNetworkJobRequest(object request, int timeout = 30) : this(request, null, timeout)
		{

		}

		/// <summary>
		/// The transport is chosen once, here. With null, the manager's current transport at
		/// construction time is used, so later changes to it do not affect this job. request must
		/// not be null because its type is read at once.
		/// </summary>
		public ZNetworkJobRequest(object request, ZNetworkTransport transport, int timeout = 30)
		{
			_transport = transport ?? ZNewGlob<ZNetworkManager>.instance.currentTransport;

			_request = request;
			_requestType = request.GetType();
			_timeout = timeout;
		}

		protected override void DoExecute()
		{
			this.SubscribeEvent("network_transport_disconnected", OnNetworkDisconnected);
			if(_transport.isConnected)
			{
				this.SubscribeNetworkMessage<TResponse>(OnResponseArrived);

				_transactionId = _transport.SendNetworkRequest(_request, null);

				// A timeout of zero or less turns the timer off, so the job then ends only on a
				// response or a disconnect.
				if(_timeout > 0)
				{
					StartCoroutine(CoTimeout());
				}
			}
			else
			{
				Fetch(new Ans(false, null));
			}
		}

		protected override void DoFetch(Ans ans)
		{
			this.TryUnsubscribeNetworkMessage<TResponse>(OnResponseArrived);
			this.TryUnsubscribeEvent("network_transport_disconnected", OnNetworkDisconnected);
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			return new Ans(ansCode, null);
		}

		private IEnumerator CoTimeout()
		{
			yield return new WaitForSeconds(_timeout);

			// This check keeps the timeout from replacing an answer that a response or a
			// disconnect has already fetched.
			if(!isFetched)
			{
				Fetch(new Ans(false, null));
			}
		}

		private void OnNetworkDisconnected(ZEventContext eventContext)
		{
			var transportObj = eventContext.sender as ZNetworkTransport;

			if(transportObj != null && _transport == transportObj)
			{
				Fetch(new Ans(false, null));
			}
		}

		private void OnResponseArrived(ZEventContext eventContext)
		{
			var transportObj = eventContext.sender as ZNetworkTransport;

			if(transportObj != null && _transport == transportObj)
			{
				var messageObject = eventContext.GetValue<TResponse>("protocol_message");
				var transactionId = eventContext.GetValue<int>("transaction_id");

				// Several jobs may wait for the same response type. The transaction id returned by
				// SendNetworkRequest decides which response belongs to this job.
				if(transactionId == _transactionId)
				{
					Fetch(new Ans(true, messageObject));
				}
			}
		}
	}
}
