using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.View
{
    /// <summary>
    /// Shows one of several looks of an object by a value: a grade, or a progress from 0 to 1. The
    /// look shown is the last one whose minValue the value reaches; the others are hidden. An
    /// object with a single look has no levels and is its own current look.
    /// </summary>
    public class ZLevelViewController : MonoBehaviour
    {
        [Serializable]
        public class ZLevel
        {
            public float minValue;
            public GameObject view;
        }

        [SerializeField]
        private List<ZLevel> _levels = new List<ZLevel>();

        private float _value;

        public float value
        {
            get { return _value; }
            set
            {
                _value = value;
                var current = this.current;
                foreach (var level in _levels)
                {
                    if (level.view != null)
                    {
                        level.view.SetActive(level.view == current);
                    }
                }
            }
        }

        public GameObject current
        {
            get
            {
                GameObject result = gameObject;
                foreach (var level in _levels)
                {
                    if (level.view != null && _value >= level.minValue)
                    {
                        result = level.view;
                    }
                }
                return result;
            }
        }
    }
}
