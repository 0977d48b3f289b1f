/*
 * Forwards Unity's mouse-down on this object's collider to subscribers of clicked, passing itself.
 * Item controllers subscribe while they are active and re-raise the click as their own event.
 */
using System;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZRoomItemEventListener : MonoBehaviour
	{
		#region Exposed Members

		public event Action<ZRoomItemEventListener>clicked;

		public ZRoomItemViewController viewController {
			get {
				return(_viewController);
			}
		}

		#endregion

		#region Unity API

		#endregion

		#region Unity API

		[SerializeField]
		private ZRoomItemViewController _viewController;

		private void OnMouseDown()
		{
			if (clicked != null)
				clicked(this);
		}

		#endregion
	}
}
