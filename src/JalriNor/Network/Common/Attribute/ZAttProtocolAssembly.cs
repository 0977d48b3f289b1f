using System;

[assembly: JalriNor.Network.Common.Attribute.ZAttProtocolAssembly]

namespace JalriNor.Network.Common.Attribute
{
    /// <summary>
    /// Marks an assembly whose types ZProtocolsUtility searches for protocol messages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ZAttProtocolAssembly : System.Attribute
    {
    }
}
