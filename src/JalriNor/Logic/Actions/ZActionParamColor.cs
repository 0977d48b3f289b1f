/*
 * Action parameter holding a Unity Color, marked for the Direct and FromContext modes, with the
 * value handed to the generic base constructor.
 */
using UnityEngine;

namespace JalriNor.Logic.Actions
{
    [System.Serializable]
    [ZAttSupportedModes(ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext)]
    public class ZActionParamColor : ZActionParamT<Color>
    {
        public ZActionParamColor(Color value)
            : base(value)
        {
        }

        /// <summary>
        /// Lets a Color value be assigned directly to this type; every conversion creates a new
        /// wrapper object.
        /// </summary>
        public static implicit operator ZActionParamColor(Color value)
        {
            return new ZActionParamColor(value);
        }

    }
}
