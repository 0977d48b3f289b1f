/*
 * Builds a float from a serialized base value and runtime-only modifiers. Each read of value
 * recomputes the result: one pass applies the Add modifiers in the order they were added, and a
 * second pass applies the Multiply modifiers. The private modifiers property recreates the list
 * when deserialization has left it null, and the implicit conversion lets the object be used
 * directly as a float.
 */
using System;
using System.Collections.Generic;

namespace JalriNor.Model {
    /// <summary>
    /// A float made of a base value and the modifiers put on it: the added factors first, then the
    /// multiplying ones. For example, base 10 with +2 and x1.5 gives 18.
    /// </summary>
    [Serializable]
    public class ZSmartFloat {
        public enum ModifierType {
            Add,
            Multiply,
        }

        public float baseValue;

        /// <summary>
        /// Not serialized, so modifiers are never saved, and a deserialized object may come back
        /// with this field null, which is why every use goes through the modifiers property.
        /// </summary>
        [NonSerialized]
        private List<ZISmartFloatModifier> _modifiers = new List<ZISmartFloatModifier>();

        public ZSmartFloat() {
        }

        public ZSmartFloat(float baseValue) {
            this.baseValue = baseValue;
        }

        public float value {
            get {
                // Nothing is cached, so adding or removing a modifier shows up on the next read.
                float result = baseValue;
                foreach (var modifier in modifiers) {
                    if (modifier.modifierType == ModifierType.Add) {
                        result = modifier.Apply(result);
                    }
                }
                // The separate pass applies multipliers to the full sum whatever the order of
                // adding: on base 10, a x1.5 added before a +2 still gives (10 + 2) × 1.5 = 18.
                foreach (var modifier in modifiers) {
                    if (modifier.modifierType == ModifierType.Multiply) {
                        result = modifier.Apply(result);
                    }
                }
                return result;
            }
        }

        public void AddModifier(ZISmartFloatModifier modifier) {
            modifiers.Add(modifier);
        }

        public void RemoveModifier(ZISmartFloatModifier modifier) {
            // Removes only the first equal entry, and does nothing when the modifier is absent.
            modifiers.Remove(modifier);
        }

        private List<ZISmartFloatModifier> modifiers {
            get {
                if (_modifiers == null) {
                    _modifiers = new List<ZISmartFloatModifier>();
                }
                return _modifiers;
            }
        }

        /// <summary>
        /// Converting a null ZSmartFloat throws a NullReferenceException.
        /// </summary>
        public static implicit operator float(ZSmartFloat smartFloat) {
            return smartFloat.value;
        }
    }
}
