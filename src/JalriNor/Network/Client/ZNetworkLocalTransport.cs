/*
 * Simulates a network connection inside the scene with no socket: the object counts as connected
 * while it is active, and enabling it raises the connect-succeed event after one frame. Each sent
 * message is turned into a GameObject and stored under an output history container. For request
 * messages, a reply is looked up among predefined objects by a name derived from the request's
 * name. The reply is moved or cloned into the input history, stamped with the request's
 * transaction id, and delivered as if a server had sent it.
 */
namespace JalriNor.Network.Client
{
	using System.Collections;
	using System.Linq;

	using JalriNor.Network.Common.Ext;

	using DotNet;

	using Global;

	using Unity3d;

	using UnityEngine;

	public class ZNetworkLocalTransport : ZNetworkTransport
	{
		private static int _localSessionCounter;

		public override string serverId
		{
			get {return "local_transport"; }
		}

		public override string sessionId
		{
			// The counter is shared by all local transports and rises by one on each connect, so
			// each connection reports a new id.
			get { return "local_id_" + _localSessionCounter;  }
			protected set {}
		}

		protected override bool isPhysicalConnected
		{
			get { return this.gameObject.activeSelf; }
		}

		protected GameObject _inputInstantObject;

		protected GameObject _predefinedInputContainer;

		protected GameObject _inputHistoryContainer;

		protected GameObject _outputHistoryContainer;

		protected override void DoAwake()
		{
			_inputInstantObject = RestoreOrCreateContainer("input_instant_object");
			_predefinedInputContainer = RestoreOrCreateContainer("predefined_input_container");
			_inputHistoryContainer = RestoreOrCreateContainer("input_history_container");
			_outputHistoryContainer = RestoreOrCreateContainer("output_history_container");
		}

		private void OnEnable()
		{
			this.StartCoroutine("CoConnect");
		}

		private void OnDisable()
		{
			this.SendEvent("network_physical_connect_disconnected", "transport", this);
		}

		protected override void DoSendNetworkMessage(object message)
		{
			// Convert message object for Unity engine objects
			GameObject messageObject = ZNetworkUtility.ProduceMessageScriptObject(message);

			// Resolve name conflicts in history
			var sameObjectCounter = 0;
			// Counts the history children whose names contain the new name. For example, a third
			// send of an object named x is stored as x_2, after x_0 and x_1.
			_outputHistoryContainer.transform.EnChildren().ForEachSafe(it => sameObjectCounter += it.name.Contains(messageObject.name) ? 1 : 0);
			messageObject.name = messageObject.name + "_" + sameObjectCounter;
			messageObject.transform.parent = _outputHistoryContainer.transform; 

			// Emulate behaviour of real transport and send back response if request has being arrived into the server
			if(message.IsNetworkRequestType())
			{
				var transactionId = ZNetworkUtility.GetTransactionId(message);
				StartCoroutine(CoSendResponse(messageObject.name, transactionId));
			}
		}

		private IEnumerator CoConnect()
		{
			isConnecting = true;
			yield return null;

			this.SendEvent("network_physical_connect_succeed", "transport", this);
			isConnecting = false;

			_localSessionCounter++;
		}

		protected IEnumerator CoSendResponse(string responseName, int transactionId)
		{
			// Give chance to client to subscribe on message being sent
			yield return null;

			// Derives the reply name; for example, client_login_request_2 becomes
			// server_login_response_2.
			responseName = responseName.Replace("request", "response");
			responseName = responseName.Replace("client", "server");

			var responseObject = _predefinedInputContainer.FindChildRecursively(responseName);

			// An exact, numbered match is used only once: it is moved out of the predefined
			// container, so a later request with the same number finds nothing there.
			if(responseObject != null)
			{
				var response = responseObject.GetComponentWithAssert<ZNetworkMessageScript>().messageObject;
				ZNetworkUtility.SetTransactionId(response, transactionId);

				responseObject.transform.parent = _inputHistoryContainer.transform; 
				RecievedMessage(response);
			}
			else
			{
				// Otherwise the trailing _number part is dropped, so server_login_response_2 gives
				// server_login_response. That object is a template and is cloned, so it stays
				// available for later requests. With no template either, no reply is sent.
				var requestName = string.Join("_", responseName.Split('_').WithoutLast(1).ToArray());
				responseObject = _predefinedInputContainer.FindChildRecursively(requestName);

				if(responseObject != null)
				{
					var instantResponseObject = Instantiate(responseObject);
					instantResponseObject.name = responseName;

					var response = instantResponseObject.GetComponentWithAssert<ZNetworkMessageScript>().messageObject;
					ZNetworkUtility.SetTransactionId(response, transactionId);

					instantResponseObject.transform.parent = _inputHistoryContainer.transform; 
					RecievedMessage(response);
				}
			}
		}
	}
}
