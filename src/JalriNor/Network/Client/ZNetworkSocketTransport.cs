/*
 * Connects to a websocket server, exchanges serialized messages with it, and reconnects after
 * growing delays. A background thread started on awake steps the connection iterators every 10 ms.
 * Each cycle connects, then reads frames, answers pings, detects timeouts and sends queued
 * messages until the socket closes or the component is disabled, then closes and starts over. That
 * thread raises no events itself. It fills locked queues of received messages and events, which
 * two main-thread coroutines, running while the component is enabled, pass to RecievedMessage and
 * SendEvent.
 */
namespace JalriNor.Network.Client
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Threading;

	using UnityEngine;

	using Common.Const;
	using Common.Serialization;
	using Common.Serialization.Json;

	using Data;

	using DotNet;

	using Global;

    using Skeleton;

	public abstract class ZWebSocket : IDisposable
	{
		public string url { get; private set; }

		public abstract ZWebSocketState state { get; protected set; }

		public virtual string error { get; protected set; }

		/// <summary>
		/// Only absolute ws or wss URLs are accepted. Anything else, including null, throws
		/// ArgumentException instead of returning null.
		/// </summary>
		public static ZWebSocket Create(string url)
		{
			ZWebSocket webSocket = null;

			if(CheckUrl(url))
			{
				webSocket = new ZWebSocketDefault(url);
			}
			else
			{
				throw new ArgumentException(string.Format("Websocket url {0} is not correct!", url), "url");
			}

			return webSocket;
		}

		protected ZWebSocket(string url)
		{
			this.url = url;
		}

		public virtual IEnumerator Connect()
		{
			yield return null;
		}

		public virtual void Send(byte[] buffer)
		{

		}

		public virtual byte[] Receive()
		{
			return null;
		}

		public virtual void Close()
		{

		}

		public abstract void Dispose();

		private static bool CheckUrl(string url)
		{
			bool isValid = false;
			Uri uri = null;

			if(Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				isValid = uri.Scheme == "wss" || uri.Scheme == "ws";
			}

			return isValid;
		}
	}

	public class ZWebSocketDefault : ZWebSocket
	{
		private WebSocketSharp.WebSocket _webSocket;

		private Queue<byte[]> _messages;

		public override ZWebSocketState state
		{
			get; protected set;
		}

		public override string error
		{
			get { return _error; }
		}

		private string _error = string.Empty;

		/// <summary>
		/// Handlers are attached before any connect so no message or error is missed; Dispose only
		/// detaches them.
		/// </summary>
		public ZWebSocketDefault(string url) : base(url)
		{
			_webSocket = new WebSocketSharp.WebSocket(this.url);
			_messages = new Queue<byte[]>();

			_webSocket.OnMessage += OnSocketMessageReceive;
			_webSocket.OnError += OnSocketError;
		}

		public override void Dispose()
		{
			_webSocket.OnMessage -= OnSocketMessageReceive;
			_webSocket.OnError -= OnSocketError;
		}

		public override IEnumerator Connect()
		{
			// An Open socket returns at once. Otherwise it connects, blocking the calling thread (the
			// transport's connection thread; the websocket's own asynchronous connect is not
			// supported on this runtime), and polls ReadyState each step until the socket leaves
			// Connecting.
			if(state == ZWebSocketState.Closed || state == ZWebSocketState.Connecting)
			{
				_webSocket.Connect();

				while(_webSocket.ReadyState == WebSocketSharp.WebSocketState.Connecting)
				{
					yield return null;
				}

				state = ConvertState(_webSocket.ReadyState);
			}
		}

		public override void Close()
		{
			if(state == ZWebSocketState.Open)
			{
				try
				{
					_webSocket.Close();
				}
				catch(Exception)
				{
				}

				// Library exceptions are swallowed. Reading ReadyState afterwards makes any
				// failure show up in state, and the receive loop stops once state is not Open.
				state = ConvertState(_webSocket.ReadyState);
			}
		}

		public override void Send(byte[] buffer)
		{
			if(state == ZWebSocketState.Open)
			{
				try
				{
					_webSocket.Send(buffer);
				}
				catch(Exception)
				{
				}

				// As in Close, state is refreshed, so a failed send can end the session.
				state = ConvertState(_webSocket.ReadyState);
			}
		}

		public override byte[] Receive()
		{
			byte[] buffer = null;

			// The queue is filled by the library's message callback and emptied here, so both
			// sides lock it. Returns null when no frame is waiting.
			lock(_messages)
			{
				if(_messages.Count > 0)
				{
					buffer = _messages.Dequeue();
				}
			}

			return buffer;
		}

		private void OnSocketMessageReceive(object sender, WebSocketSharp.MessageEventArgs e)
		{
			lock(_messages)
			{
				_messages.Enqueue(e.RawData);
			}
		}

		/// <summary>
		/// The error stays for the life of this instance. The transport creates a new socket for
		/// each connect attempt, so one attempt's error does not carry into the next.
		/// </summary>
		private void OnSocketError(object sender, WebSocketSharp.ErrorEventArgs e)
		{
			_error = e.Message;
		}

		private static ZWebSocketState ConvertState(WebSocketSharp.WebSocketState state)
		{
			// Any library state not listed maps to Connecting.
			ZWebSocketState webState = ZWebSocketState.Connecting;

			switch(state)
			{
				case WebSocketSharp.WebSocketState.Closed:
					webState = ZWebSocketState.Closed;
					break;

				case WebSocketSharp.WebSocketState.Closing:
					webState = ZWebSocketState.Closing;
					break;

				case WebSocketSharp.WebSocketState.Connecting:
					webState = ZWebSocketState.Connecting;
					break;

				case WebSocketSharp.WebSocketState.Open:
					webState = ZWebSocketState.Open;
					break;
			}

			return webState;
		}
	}

	public class ZNetworkSocketTransport : ZNetworkTransport
	{
		/// <summary>
		/// An event built on the socket thread and raised later on the main thread. context holds
		/// extra arguments that follow the transport argument.
		/// </summary>
		public class EventAggregate
		{
			public string eventName;
			public object[] context = new object[0];

			public EventAggregate(string name) : this(name, new object[0])
			{
				
			}

			public EventAggregate(string name, params object[] contextParams)
			{
				eventName = name;
				context = contextParams;
			}
		}

		private const int _maxBufferSize = 4096;

		protected Queue<EventAggregate> _eventsQueue = new Queue<EventAggregate>();

		protected Queue<object> _receiveQueue = new Queue<object>();

		protected Queue<object> _sendQueue = new Queue<object>();

		protected bool _isRunning;

		protected bool _isDestroying;

		protected Thread _socketConnectionThread;

		protected bool _isWaitingForPong;

		protected DateTime _lastActivity = DateTime.Now;

		protected ZWebSocket _webSocket;

		protected bool _isPhysicalSocketConnected;

		/// <summary>
		/// Delays in seconds between failed connect attempts. The last entry is also the pause
		/// after an unexpected exception in the socket thread.
		/// </summary>
		[SerializeField]
		protected float[] _reconnectTimeProgression = new float[] {0.1f, 0.5f, 1, 1.5f, 2.5f, 4, 6, 10, 15, 25};

		protected bool _forceRetry;

		protected ZSection _networkConfig;

		protected ZIMessageSerializer _serializer = new ZJsonMessageSerializer(true);

		protected override bool isPhysicalConnected
		{
			get { return _isPhysicalSocketConnected; }
		}

		public override string serverId
		{
			get { return serverUrl; }
		}

		public string serverUrl { get; private set; }

		protected override void DoAwake()
		{
			// server_url is read from this config again on every connect attempt, so a changed
			// value takes effect on the next retry.
			_networkConfig = ZNewGlob<ZConfigManager>.instance.GetConfig("network");

			// The thread starts at awake and keeps running across disable and enable; only
			// OnDestroy ends it.
			_socketConnectionThread = new Thread(ThreadEmulateCoroutine);
			_socketConnectionThread.Start();

			var messageTypes = ZNetworkUtility.GetActiveMessageTypes();
			foreach (var type in messageTypes)
			{
				_serializer.PrepareSerialization(type);
			}
		}

		private void OnDestroy()
		{
			_isDestroying = true;
			_isRunning = false;

			if(_socketConnectionThread != null && _socketConnectionThread.IsAlive)
			{
				// Interrupt wakes the thread from Thread.Sleep, and ThreadEmulateCoroutine returns
				// on ThreadInterruptedException.
				_socketConnectionThread.Interrupt();
				_socketConnectionThread = null;
			}
		}

		private void OnEnable()
		{
			_isRunning = true;

			StartCoroutine("CoResendEvents");
			StartCoroutine("CoDispatchReceivedMessages");
		}

		private void OnDisable()
		{
			// Clearing _isRunning makes the socket thread leave its receive loop, close the
			// socket, and then idle until the component is enabled again.
			_isRunning = false;

			StopCoroutine("CoResendEvents");
			StopCoroutine("CoDispatchReceivedMessages");

			if(_isPhysicalSocketConnected)
			{
				this.SendEvent("network_physical_connect_disconnected");
			}
		}

		[ContextMenu("TryConnect")]
		public override void TryConnect()
		{
			// Has an effect only while neither connected nor connecting. The flag cuts short the
			// current backoff wait in CoConnect or after an exception.
			if(!isPhysicalConnected && !isConnecting)
			{
				_forceRetry = true;
			}
		}
	
		protected override void DoSendNetworkMessage(object message)
		{
			lock(_sendQueue)
			{
				_sendQueue.Enqueue(message);
			}
		}
			
		protected void TrySendMessagesToSocket()
		{
			// Runs on the socket thread between receive steps. Null entries are skipped, and a
			// message that fails to serialize or send is dropped.
			while(_isRunning && _sendQueue.Count > 0)
			{
				object message;

				lock(_sendQueue)
				{
					message = _sendQueue.Dequeue();
				}

				if(message != null)
				{
					try
					{
						var buffer = _serializer.Serialize(message);
						_webSocket.Send(buffer);
					}
					catch(Exception)
					{
					}
				}
			}
		}

		protected bool TryDispatchMessage(byte[] recievedBuffer)
		{
			var canReadMessage = false;

			// Buffers shorter than 8 bytes are not treated as messages. Any buffer of 8 bytes or
			// more counts as activity, even if deserialization throws and nothing is queued.
			if(recievedBuffer != null && recievedBuffer.Length >= 8)
			{
				try
				{
					var message = _serializer.Deserialize(recievedBuffer);

					lock(_receiveQueue)
					{
						_receiveQueue.Enqueue(message);
					}
				}
				catch(Exception)
				{
				}

				canReadMessage = true;
			}

			return canReadMessage;
		}

		protected IEnumerator CoConnect()
		{
			_isWaitingForPong = false;

			var waitIndex = 0;

			do
			{
				isConnecting = true;

				serverUrl = _networkConfig.GetValue<string>("server_url");
		
				if(_webSocket != null)
				{
					_webSocket.Dispose();
				}

				_webSocket = ZWebSocket.Create(serverUrl);

				var connectEnumerator = _webSocket.Connect();
				while(connectEnumerator.MoveNext())
				{
					yield return null;
				}

				if(_webSocket.state != ZWebSocketState.Open)
				{
					isConnecting = false;

					if(!string.IsNullOrEmpty(_webSocket.error))
					{
						lock(_eventsQueue)
						{
							_eventsQueue.Enqueue(new EventAggregate("network_physical_connect_failed", "transport_error_message", _webSocket.error));
						}
					}

					// waitIndex rises before its first use. With the default progression the first
					// failure waits 0.5 s, then 1, 1.5, 2.5 s and so on, and from the ninth
					// failure on it stays at 25 s.
					waitIndex = ZMath.ClampMax(waitIndex +1, _reconnectTimeProgression.Length -1);
					var timePoint = DateTime.UtcNow.AddSeconds(_reconnectTimeProgression[waitIndex]);

					// The wait ends early when the component is disabled or TryConnect sets
					// _forceRetry.
					while(_isRunning && timePoint > DateTime.UtcNow && !_forceRetry)
					{
						yield return null;
					}

					_forceRetry = false;
				}
			}
			while(_isRunning && _webSocket.state != ZWebSocketState.Open);

			_forceRetry = false;

			// isConnecting is still true here only when the last attempt opened the socket. If the
			// loop ended because the component was disabled, no success event is queued.
			if(isConnecting && _webSocket.state == ZWebSocketState.Open && string.IsNullOrEmpty(_webSocket.error))
			{
				_isPhysicalSocketConnected = true;

				lock(_eventsQueue)
				{
					_eventsQueue.Enqueue(new EventAggregate("network_physical_connect_succeed"));
				}
			}

			isConnecting = false;
		}

		protected IEnumerator CoReceiveSocketData()
		{
			_lastActivity = DateTime.Now;

			var pingTimeout = _networkConfig.GetValue<int>("ping_timeout");
			var pingReceiveDelay = _networkConfig.GetValue<int>("ping_receive_delay");

			while(_isRunning && _webSocket.state == ZWebSocketState.Open)
			{
				var now = DateTime.Now;

				// Example with ping_timeout 10 and ping_receive_delay 5: after 10 s with no
				// incoming frame, one ping is sent. If nothing arrives by 15 s, the loop ends, and
				// CoHandleTick then closes the socket and reconnects.
				if((now - _lastActivity).TotalSeconds > pingTimeout)
				{
					if(_isWaitingForPong)
					{
						if((now - _lastActivity).TotalSeconds > pingTimeout + pingReceiveDelay)
						{
							break;
						}
					}
					else
					{
						try
						{
							_webSocket.Send(ZNetworkConst.pingFrame);
							_isWaitingForPong = true;
						}
						catch(Exception)
						{
						}
					}
				}

				// Yielding before polling means each step of the outer 10 ms loop reads at most
				// one frame.
				yield return null;

				var recievedBuffer = _webSocket.Receive();

				// A close frame from the server ends the session the same way a ping timeout does.
				if(CheckCloseFrame(recievedBuffer))
				{
					break;
				}

				if(TryDispatchPong(recievedBuffer))
				{
					_lastActivity = DateTime.Now;
					_isWaitingForPong = false;
				}
				else if(TryDispatchPing(recievedBuffer))
				{
					_lastActivity = DateTime.Now;
					_isWaitingForPong = false;
				}
				else if(TryDispatchMessage(recievedBuffer))
				{
					_lastActivity = DateTime.Now;
					_isWaitingForPong = false;
				}
				//Malfunctioned frame, do nothing
			}
		}

		/// <summary>
		/// Control frames are single bytes, compared with the first byte of the matching constant
		/// frame.
		/// </summary>
		protected bool CheckCloseFrame(IList<byte> receivedBuffer)
		{
			var result = false;

			if(receivedBuffer != null && receivedBuffer.Count == 1 && receivedBuffer[0] == ZNetworkConst.closeFrame[0])
			{
				result = true;
			}

			return result;
		}

		protected bool TryDispatchPong(IList<byte> receivedBuffer)
		{
			var result = false;

			if(receivedBuffer != null && receivedBuffer.Count == 1 && receivedBuffer[0] == ZNetworkConst.pongFrame[0])
			{
				_lastActivity = DateTime.Now;
				_isWaitingForPong = false;
				result = true;
			}

			return result;
		}

		protected bool TryDispatchPing(IList<byte> receivedBuffer)
		{
			var result = false;

			// A ping is answered with a pong. If that send fails, the frame is not counted as
			// handled, and TryDispatchMessage then ignores it as too short.
			if(receivedBuffer != null && receivedBuffer.Count == 1 && receivedBuffer[0] == ZNetworkConst.pingFrame[0])
			{
				try
				{
					_webSocket.Send(ZNetworkConst.pongFrame);
					result = true;
				}
				catch(Exception)
				{
				}
			}

			return result;
		}

		/// <summary>
		/// Main-thread loop: once per frame it delivers every message the socket thread has queued,
		/// in arrival order.
		/// </summary>
		private IEnumerator CoDispatchReceivedMessages()
		{
			while(true)
			{
				yield return null;

				while(_receiveQueue.Count > 0)
				{
					object message = null;

					lock(_receiveQueue)
					{
						message = _receiveQueue.Dequeue();
					}

					RecievedMessage(message);
				}	
			}
		}

		private IEnumerator CoResendEvents()
		{
			while(true)
			{
				while(_eventsQueue.Count > 0)
				{
					EventAggregate eventAggregate = null;

					lock(_eventsQueue)
					{
						eventAggregate = _eventsQueue.Dequeue();
					}

					// Events are raised with this transport as the transport argument, followed by
					// the aggregate's extra context.
					this.SendEvent(eventAggregate.eventName, "transport", this, eventAggregate.context);
				}

				yield return null;
			}
		}

		private IEnumerator CoHandleTick()
		{
			// One pass is a whole session: connect (retrying until open or disabled), exchange
			// frames, close, then idle while disabled.
			while(!_isDestroying)
			{
				_isPhysicalSocketConnected = false;

				var connectEnumerator = CoConnect();
				while(connectEnumerator.MoveNext())
				{
					yield return null;
				}

				var receiveEnumerator = CoReceiveSocketData();
				// Pending outgoing messages are flushed once per receive step, so they go out
				// within about one 10 ms step of being queued.
				while(_isRunning && _isPhysicalSocketConnected && receiveEnumerator.MoveNext())
				{
					TrySendMessagesToSocket();
					yield return null;
				}
				yield return null;

				// If the socket is still marked connected, the session ended while it was open.
				// The close frame is sent and the disconnect event is queued, and failures while
				// closing are ignored.
				if(isPhysicalConnected)
				{           
					try
					{
						_webSocket.Send(ZNetworkConst.closeFrame);
						_webSocket.Close();
					}
					catch(Exception)
					{
					}

					_isPhysicalSocketConnected = false;

					lock(_eventsQueue)
					{
						_eventsQueue.Enqueue(new EventAggregate("network_physical_connect_disconnected"));
					}
				}

				while(!_isRunning && !_isDestroying)
				{
					yield return null;
				}
			}
		}

		private void ThreadEmulateCoroutine(object context)
		{
			while(!_isDestroying)
			{
				try
				{
					var enumerator = CoHandleTick();

					while(enumerator.MoveNext())
					{
						// Steps of the connection iterators run 10 ms apart on this thread; their
						// yields only mark these pauses.
						Thread.Sleep(10);
					}
				}
				catch(ThreadAbortException)
				{
					return;
				}
				catch(ThreadInterruptedException)
				{
					return;
				}
				catch(Exception exception)
				{
					// Any other exception is logged, and the thread restarts the whole cycle after
					// the last progression delay (25 s by default), or sooner on TryConnect.
					isConnecting = false;

					// OnDestroy may interrupt this wait; the thread then ends as it does in the
					// try above.
					try
					{
						Debug.LogException(exception);

						var timePoint = DateTime.UtcNow.AddSeconds(_reconnectTimeProgression[_reconnectTimeProgression.Length - 1]);
						while(!_isDestroying && timePoint > DateTime.UtcNow && !_forceRetry)
						{
							Thread.Sleep(10);
						}
					}
					catch(ThreadInterruptedException)
					{
						return;
					}

					_forceRetry = false;
				}
			}
		}
	}
}
