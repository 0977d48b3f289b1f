/*
 * Base for everything placed in a room, cells and objects alike. Setting position stores the grid
 * position and moves the transform to its local position. Setting isVisible toggles the content
 * object. Setting isActive subscribes or unsubscribes the item's click forwarding from its event
 * listener, which re-raises listener clicks as this item's own clicked event. SetRoom links the
 * item to its room and takes the room's aspect action, and Dispose clears that link before the
 * subclass cleanup hook runs.
 */
using System;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Core;
using JalriNor.Logic.Actions;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
	public abstract class ZRoomItemViewController : MonoBehaviour, IDisposable
	{
		#region Exposed Members

		public ZVector3 position {
			get {
				return(_position);
			}

			// Each set moves the transform, even when the value is unchanged.
			set {
				_position = value;

				DoSetPosition(_position.GetLocalPosition());
			}
		}

		public GameObject contentGameObject {
			get {
				return(_contentGameObject);
			}
		}

		public bool isVisible {
			
			get {
				
				return(_isVisible);
			}
			
			set {

				_isVisible = value;

				DoSetVisibility();
			}
		}

		public bool isActive {
			
			get {
				
				return(_isActive);
			}
			
			set {

				_isActive = value;

				DoSetActivity();
			}
		}

		public event Action<ZRoomItemViewController>clicked;

		#endregion

		#region Unity API

		#endregion

		#region IDisposable implementation
		
		public void Dispose()
		{
			// The link is cleared before DoDispose runs, so overrides must not use
			// _roomViewController.
			_roomViewController = null;

			DoDispose();
		}
		
		#endregion

		#region Internal Methods	

		public void SetRoom(ZRoomViewController roomViewController)
		{
			_roomViewController = roomViewController;

			// The room must not be null. The aspect action is read once here and is not refreshed
			// afterwards.
			_aspectAction = _roomViewController.aspectAction;
		}

		#endregion

		#region Protected Members

		[SerializeField]
		protected GameObject _contentGameObject;

		[SerializeField]
		protected ZRoomItemEventListener _eventListener;

		protected ZRoomViewController _roomViewController;

		protected ZAspectAction _aspectAction;

		protected virtual void DoDispose()
		{
		}

		protected virtual void DoSetPosition(Vector3 value)
		{
			transform.localPosition = value;
		}

		protected virtual void DoSetActivity()
		{
			// An item without an event listener never raises clicked.
			if (_eventListener != null) {

				if (isActive) {

					_eventListener.clicked += OnItemClicked;

				} else {

					_eventListener.clicked -= OnItemClicked;
				}
			}
		}

		protected virtual void DoSetVisibility()
		{
			// _contentGameObject must be assigned in the inspector, or this throws.
			_contentGameObject.SetActive(isVisible);
		}

		#endregion

		#region Private Members

		private ZVector3 _position;
		private bool _isVisible;
		private bool _isActive;
		private bool _isHighlighted;

		#endregion
	
		#region Private Methods

		private void OnItemClicked(ZRoomItemEventListener roomItemEventListener)
		{
			if (clicked != null)
				clicked(this);
		}

		#endregion
	}

	public abstract class ZRoomItemViewController<TClass> : ZRoomItemViewController
		where TClass : class
	{
		#region Internal Methods

		/// <summary>
		/// Subclasses receive the settings in their concrete type rather than as a base type.
		/// </summary>
		public abstract void Init(TClass settings);

		#endregion

		#region Protected Members

		

		#endregion

		#region Private Members

		#endregion
	}
}
