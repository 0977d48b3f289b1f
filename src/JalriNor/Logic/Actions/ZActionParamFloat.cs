/*
 * Action parameter holding a float, marked for the Direct and FromContext modes; the value goes to
 * the generic base constructor.
 */
namespace JalriNor.Logic.Actions
{
    [System.Serializable]
    [ZAttSupportedModes(ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext)]
    public class ZActionParamFloat : ZActionParamT<float>
    {
        public ZActionParamFloat(float value)
            : base(value)
        {
        }

        /// <summary>
        /// Lets a float such as 1.5f stand in for a ZActionParamFloat, making a fresh instance each
        /// time.
        /// </summary>
        public static implicit operator ZActionParamFloat(float value)
        {
            return new ZActionParamFloat(value);
        }
    }
}
