namespace JalriNor.Network.Client
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Common.Protocol.Connection;

	using Global;

	using Skeleton;

	using UnityEngine;

	/// <summary>
	/// Base of the transports. A subclass connects physically and reports it with the
	/// "network_physical_connect_succeed" and "network_physical_connect_disconnected" events; the base
	/// then greets the server with ZClientConnectRequest and counts as connected once the server
	/// accepts, raising "network_transport_connected" (and "network_transport_disconnected" when the
	/// link drops). Every message that arrives is raised as an event named from its type, with the
	/// keys "protocol_message" and "transaction_id".
	/// </summary>
	public abstract class ZNetworkTransport : MonoBehaviour
	{
		private int _lastTransactionId;

		private bool _isAccepted;

		private readonly Dictionary<int, Action<object>> _responseCallbacks = new Dictionary<int, Action<object>>();

		/// <summary>
		/// The transport the network manager uses now.
		/// </summary>
		public static ZNetworkTransport current
		{
			get { return ZNewGlob<ZNetworkManager>.instance.currentTransport; }
		}

		/// <summary>
		/// Connected and accepted by the server.
		/// </summary>
		public bool isConnected
		{
			get { return isPhysicalConnected && _isAccepted; }
		}

		public bool isConnecting { get; protected set; }

		public abstract string serverId { get; }

		/// <summary>
		/// The session the server opened for the current connection.
		/// </summary>
		public virtual string sessionId { get; protected set; }

		protected abstract bool isPhysicalConnected { get; }

		protected virtual void Awake()
		{
			this.SubscribeEvent("network_physical_connect_succeed", OnPhysicalConnected);
			this.SubscribeEvent("network_physical_connect_disconnected", OnPhysicalDisconnected);

			DoAwake();
		}

		protected abstract void DoAwake();

		/// <summary>
		/// A transport that is switched off connects by being switched on.
		/// </summary>
		public virtual void TryConnect()
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Sends a request under the next transaction id and returns that id; onResponse, when given,
		/// gets the message that answers it.
		/// </summary>
		public int SendNetworkRequest(object request, Action<object> onResponse = null)
		{
			var transactionId = ++_lastTransactionId;
			ZNetworkUtility.SetTransactionId(request, transactionId);

			if (onResponse != null)
			{
				_responseCallbacks[transactionId] = onResponse;
			}

			DoSendNetworkMessage(request);

			return transactionId;
		}

		protected abstract void DoSendNetworkMessage(object message);

		/// <summary>
		/// The child object of this transport with the given name, made when there is none yet.
		/// </summary>
		protected GameObject RestoreOrCreateContainer(string containerName)
		{
			var container = transform.Find(containerName);
			if (container == null)
			{
				container = new GameObject(containerName).transform;
				container.SetParent(transform, false);
			}

			return container.gameObject;
		}

		/// <summary>
		/// Called by the subclass on the main thread for each message that arrives.
		/// </summary>
		protected void RecievedMessage(object message)
		{
			var transactionId = ZNetworkUtility.GetTransactionId(message);

			var connectResponse = message as ZServerConnectResponse;
			if (connectResponse != null)
			{
				OnConnectResponse(connectResponse);
			}

			Action<object> onResponse;
			if (_responseCallbacks.TryGetValue(transactionId, out onResponse))
			{
				_responseCallbacks.Remove(transactionId);
				onResponse(message);
			}

			this.SendNetworkMessageEvent(message, "protocol_message", message, "transaction_id", transactionId);
		}

		private void OnPhysicalConnected(ZEventContext context)
		{
			if (context.sender == (object)this)
			{
				var request = new ZClientConnectRequest();
				var messageTypes = ZNetworkUtility.GetActiveMessageTypes().ToList();

				request.protocols.AddRange(ZNetworkUtility.GetActiveProtocols());
				request.messages.AddRange(messageTypes.Select(type => type.FullName));
				request.clientVersion = ZVersionUtility.versionMarketing;

				SendNetworkRequest(request);
			}
		}

		private void OnConnectResponse(ZServerConnectResponse response)
		{
			if (response.ansCode == ZServerConnectResponse.AnsCode.ok)
			{
				sessionId = response.sessionId;
				_isAccepted = true;

				this.SendEvent("network_transport_connected", "transport", this);
			}
			else
			{
				Debug.LogWarning(string.Format("Server refused the connection: {0}", response.errorMessage));
			}
		}

		private void OnPhysicalDisconnected(ZEventContext context)
		{
			if (context.sender == (object)this && _isAccepted)
			{
				_isAccepted = false;
				_responseCallbacks.Clear();

				this.SendEvent("network_transport_disconnected", "transport", this);
			}
		}
	}
}
