/*
 * Smooths a stream of Vector2 samples: the first sample after construction or Reset becomes the
 * value as is, and each later sample moves the value toward it by the factor.
 */
using System;
using UnityEngine;

namespace JalriNor.Model {
    /// <summary>
    /// Exponential smoothing of a Vector2, like ZSmoothFilterFloat for each axis.
    /// </summary>
    [Serializable]
    public class ZSmoothFilterVector2 {
        private float _factor;
        private Vector2 _value;
        private bool _hasValue;

        public ZSmoothFilterVector2(float factor) {
            _factor = factor;
        }

        public Vector2 value {
            get { return _value; }
        }

        public Vector2 Update(Vector2 sample) {
            // Example: with factor 0.25, value (0,0) and sample (4,8), the new value is (0,0) +
            // (4,8)*0.25 = (1,2).
            _value = _hasValue ? _value + (sample - _value) * _factor : sample;
            _hasValue = true;
            return _value;
        }

        public void Reset() {
            _hasValue = false;
            _value = Vector2.zero;
        }
    }
}
