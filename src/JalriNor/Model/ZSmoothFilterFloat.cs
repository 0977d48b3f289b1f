using System;

namespace JalriNor.Model {
    /// <summary>
    /// Exponential smoothing of a float: each sample moves the value by factor of the way toward
    /// it. The first sample is taken as it is.
    /// </summary>
    [Serializable]
    public class ZSmoothFilterFloat {
        private float _factor;
        private float _value;
        private bool _hasValue;

        public ZSmoothFilterFloat(float factor) {
            _factor = factor;
        }

        public float value {
            get { return _value; }
        }

        public float Update(float sample) {
            _value = _hasValue ? _value + (sample - _value) * _factor : sample;
            _hasValue = true;
            return _value;
        }

        public void Reset() {
            _hasValue = false;
            _value = 0f;
        }
    }
}
