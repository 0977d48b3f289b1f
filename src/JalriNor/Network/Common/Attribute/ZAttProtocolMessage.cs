using System;

namespace JalriNor.Network.Common.Attribute
{
    /// <summary>
    /// Marks a protocol message and names the protocol it belongs to, e.g. "Profile.V1".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ZAttProtocolMessage : System.Attribute
    {
        public string protocol { get; private set; }

        public ZAttProtocolMessage(string protocol)
        {
            this.protocol = protocol;
        }
    }
}
