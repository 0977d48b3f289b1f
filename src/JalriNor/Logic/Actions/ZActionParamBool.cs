/*
 * Wraps a bool as an action parameter that is marked for the Direct and FromContext modes and
 * passes its value to the generic base constructor.
 */
namespace JalriNor.Logic.Actions
{
    [System.Serializable]
    [ZAttSupportedModes(ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext)]
    public class ZActionParamBool : ZActionParamT<bool>
    {
        public ZActionParamBool(bool value)
            : base(value)
        {
        }

        /// <summary>
        /// Lets a plain bool stand where a ZActionParamBool is expected; each conversion allocates
        /// a new instance.
        /// </summary>
        public static implicit operator ZActionParamBool(bool value)
        {
            return new ZActionParamBool(value);
        }
    }
}
