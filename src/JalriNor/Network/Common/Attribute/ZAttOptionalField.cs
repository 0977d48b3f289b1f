using System;

namespace JalriNor.Network.Common.Attribute
{
    /// <summary>
    /// Marks a message field that may be absent from a message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ZAttOptionalField : System.Attribute
    {
    }
}
