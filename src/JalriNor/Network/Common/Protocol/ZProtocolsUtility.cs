/*
 * Builds a lazy, process-wide catalogue of protocol message types. It reflects over loaded
 * assemblies that carry ZAttProtocolAssembly and picks their types tagged ZAttProtocolMessage. The
 * protocols and messages properties and GetMessageTypes run the scan on first use; FindProtocols
 * clears both lists and scans again, which picks up assemblies loaded later.
 * ZJsonMessageSerializer uses the full type list to seed its allowed types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalriNor.Network.Common.Attribute;

namespace JalriNor.Network.Common.Protocol
{
    public class ZProtocolMessageInfo
    {
        public Type type { get; set; }
        public string protocol { get; set; }
    }

    public static class ZProtocolsUtility
    {
        static List<string> _protocols = new List<string>();
        static List<ZProtocolMessageInfo> _messages = new List<ZProtocolMessageInfo>();

        static public IEnumerable<string> protocols
        {
            get
            {
                // Laziness is keyed on an empty message list, so if no tagged type exists, every
                // access scans all assemblies again.
                if (_messages.Count == 0)
                {
                    FindProtocols();
                }
                return _protocols;
            }
        }

        static public IEnumerable<ZProtocolMessageInfo> messages
        {
            get
            {
                if (_messages.Count == 0)
                {
                    FindProtocols();
                }
                return _messages;
            }
        }
        
        static public void FindProtocols()
        {
            _messages.Clear();
            _protocols.Clear();

            Find();
        }

        static public IEnumerable<Type> GetMessageTypes()
        {
            return GetMessageTypes(null);
        }

        /// <summary>
        /// A null or empty argument returns every message type. Otherwise only types whose protocol
        /// name is in the list are returned; for example ("Connection") yields
        /// ZClientConnectRequest and any other type tagged Connection. Each call returns a new
        /// list.
        /// </summary>
        static public IEnumerable<Type> GetMessageTypes(params string[] protocols)
        {
            if (_messages.Count == 0)
            {
                FindProtocols();
            }

            List<Type> messageTypes = null;

            if (protocols == null || protocols.Length == 0)
            {
                messageTypes = new List<Type>(_messages.Select(x => x.type));
            }
            else
            {
                var protocolsList = new List<string>(protocols);
                messageTypes = new List<Type>(_messages.Where(x => protocolsList.Contains(x.protocol)).Select(t => t.type));
            }

            return messageTypes;
        }

        static void Find()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(it =>
                it.GetCustomAttributes(typeof(ZAttProtocolAssembly), false).Length != 0).ToArray();

            IEnumerable<Type> types = assemblies.SelectMany(it => it.GetTypes());

            foreach (Type type in types)
            {
                object[] attributes = type.GetCustomAttributes(typeof(ZAttProtocolMessage), false);
                if (attributes.Length == 0)
                {
                    continue;
                }

                // Only the first ZAttProtocolMessage on a type counts, and each protocol name is
                // kept once, in first-seen order.
                ZAttProtocolMessage attr = (ZAttProtocolMessage) attributes[0];
                _messages.Add(new ZProtocolMessageInfo() { protocol = attr.protocol, type = type});

                if (!_protocols.Contains(attr.protocol))
                {
                    _protocols.Add(attr.protocol);
                }
            }
        }
    }
}
