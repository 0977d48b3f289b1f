namespace JalriNor.Network.Client
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using Common.Protocol;

	using UnityEngine;

	/// <summary>
	/// Helpers the transports share: event names of messages, transaction ids, the protocols and
	/// message types the client speaks, and messages as game objects for the local transport.
	/// </summary>
	public static class ZNetworkUtility
	{
		private static Dictionary<Type, Type> _scriptTypes;

		/// <summary>
		/// The event a message is raised under: the full name of its type.
		/// </summary>
		public static string MessageTypeToEventName(Type messageType)
		{
			return messageType.FullName;
		}

		public static int GetTransactionId(object message)
		{
			return ((ZProtocolMessage)message).transactionId;
		}

		public static void SetTransactionId(object message, int transactionId)
		{
			((ZProtocolMessage)message).transactionId = transactionId;
		}

		/// <summary>
		/// The protocols chosen on the network manager, or every protocol when none is chosen;
		/// Connection and General are always in.
		/// </summary>
		public static IEnumerable<string> GetActiveProtocols()
		{
			var manager = UnityEngine.Object.FindObjectOfType<ZNetworkManager>();
			var chosen = manager != null ? manager.protocols : null;

			if (chosen == null || chosen.Length == 0)
			{
				return ZProtocolsUtility.protocols.ToList();
			}

			return chosen.Union(new[] { ZNetworkProtocols.connection, ZNetworkProtocols.general }).ToList();
		}

		public static IEnumerable<Type> GetActiveMessageTypes()
		{
			return ZProtocolsUtility.GetMessageTypes(GetActiveProtocols().ToArray());
		}

		/// <summary>
		/// A game object named after the message type in snake case without its prefix (e.g.
		/// ZClientLoginRequest becomes "client_login_request"), holding the message in the script made
		/// for its type, or in a plain holder when its type has none.
		/// </summary>
		public static GameObject ProduceMessageScriptObject(object message)
		{
			var messageObject = new GameObject(MessageTypeToObjectName(message.GetType()));
			var script = (ZNetworkMessageScript)messageObject.AddComponent(GetScriptType(message.GetType()));
			script.messageObject = message;

			return messageObject;
		}

		public static string MessageTypeToObjectName(Type messageType)
		{
			var typeName = messageType.Name;
			if (typeName.StartsWith("Z") && typeName.Length > 1 && char.IsUpper(typeName[1]))
			{
				typeName = typeName.Substring(1);
			}

			var name = new StringBuilder();
			for (int i = 0; i < typeName.Length; ++i)
			{
				if (i > 0 && char.IsUpper(typeName[i]) && !char.IsUpper(typeName[i - 1]))
				{
					name.Append('_');
				}
				name.Append(char.ToLowerInvariant(typeName[i]));
			}

			return name.ToString();
		}

		private static Type GetScriptType(Type messageType)
		{
			if (_scriptTypes == null)
			{
				_scriptTypes = typeof(ZNetworkMessageScript).Assembly.GetTypes()
					.Where(type => !type.IsAbstract && type.BaseType != null && type.BaseType.IsGenericType &&
					               type.BaseType.GetGenericTypeDefinition() == typeof(ZNetworkMessageScriptTemplate<>))
					.GroupBy(type => type.BaseType.GetGenericArguments()[0])
					.ToDictionary(group => group.Key, group => group.First());
			}

			Type scriptType;
			return _scriptTypes.TryGetValue(messageType, out scriptType) ? scriptType : typeof(ZNetworkMessageScriptObject);
		}
	}
}
