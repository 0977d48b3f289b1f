/*
 * A minimal answer-code set: ok is 1000, alongside the inherited internalError and
 * forbiddenRequest.
 */
using System;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZSimpleAnsCode : ZBaseAnsCode<ZSimpleAnsCode>
    {
        public static readonly ZSimpleAnsCode ok = new ZSimpleAnsCode() {_privateCode = 1000};
    }
}
