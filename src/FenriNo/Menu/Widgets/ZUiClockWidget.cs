/*
 * Turns the clock hand at a fixed speed while rotating, and puts it back to its rest rotation when
 * stopped.
 */
using UnityEngine;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A clock whose hand turns while a timer runs.
	/// </summary>
	public class ZUiClockWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Transform _hand;
		[SerializeField]
		private float _degreesPerSecond = 180f;

		private bool _isRotating;

		public void StartRotating()
		{
			_isRotating = true;
		}

		public void StopRotating()
		{
			_isRotating = false;
			_hand.localRotation = Quaternion.identity;
		}

		private void Update()
		{
			if (_isRotating)
			{
				// The angle scales with frame time, so at the default 180 degrees per second a
				// full turn takes two seconds whatever the frame rate.
				_hand.Rotate(0f, 0f, -_degreesPerSecond * Time.deltaTime);
			}
		}
	}
}
