using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.View
{
	/// <summary>
	/// Shows one of its level views by value: the view of the highest level whose minimum the value
	/// reaches (a grade icon, a fill stage). The others are hidden.
	/// </summary>
	public class ZLevelViewController : MonoBehaviour
	{
		[Serializable]
		public class Level
		{
			public float minValue;
			public GameObject view;
		}

		[SerializeField]
		private List<Level> _levels = new List<Level>();

		private float _value;
		private GameObject _current;

		public float value
		{
			get { return _value; }
			set
			{
				_value = value;
				UpdateView();
			}
		}

		/// <summary>
		/// The level view shown now, or null when the value is below every level.
		/// </summary>
		public GameObject current
		{
			get { return _current; }
		}

		/// <summary>
		/// Adds a level view, shown once the value reaches minValue.
		/// </summary>
		public void AddLevel(float minValue, GameObject view)
		{
			_levels.Add(new Level { minValue = minValue, view = view });
			UpdateView();
		}

		private void UpdateView()
		{
			_current = null;
			float reached = float.MinValue;
			foreach (Level level in _levels)
			{
				if (level.view != null && level.minValue <= _value && level.minValue >= reached)
				{
					reached = level.minValue;
					_current = level.view;
				}
			}

			foreach (Level level in _levels)
			{
				if (level.view != null)
				{
					level.view.SetActive(level.view == _current);
				}
			}
		}
	}
}
