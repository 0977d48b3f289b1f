using System;
using System.Collections;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.Menu.Widgets;
using JalriNor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// A defence map on the workshop screen: its rarity, a highlight, a click, and dragging it onto
	/// another slot. While dragged, the screen's shared copy follows the finger and the map itself
	/// is hidden; dropped on a slot that takes it, the slot it leaves lets it go and the new slot
	/// sets it, and anywhere else the map just comes back.
	/// </summary>
	public abstract class ZUiDefenceMapBaseWidget : ZUiInteractableWidget,
		IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public event Action<ZUiDefenceMapBaseWidget> onClick;

		[SerializeField]
		private GameObject _content;

		[SerializeField]
		private GameObject _highlight;

		[SerializeField]
		private Text _rarityText;

		private bool _isHighlighted;
		private bool _isDragging;

		public ZDefenceMapBaseSettings defenceMap { get; private set; }

		/// <summary>
		/// The slot the map lies in; null for a map shown on its own.
		/// </summary>
		public ZUiDefenceMapSlotBaseWidget slot { get; set; }

		public bool isDraggingEnabled { get; set; }

		/// <summary>
		/// The copy that follows the finger while the map is dragged.
		/// </summary>
		public GameObject draggableObject { get; set; }

		public Camera uiCamera { get; set; }

		public bool isHighlighted
		{
			get { return _isHighlighted; }
			set
			{
				_isHighlighted = value;
				_highlight.SetActive(value);
			}
		}

		protected void SetMap(ZDefenceMapBaseSettings map)
		{
			defenceMap = map;
			_rarityText.text = map != null ? map.rarity.GetRarityName() : string.Empty;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isInteractable && !_isDragging && onClick != null)
			{
				onClick(this);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!CanDrag())
			{
				return;
			}

			_isDragging = true;
			_content.SetActive(false);

			var copy = draggableObject.GetComponent<ZUiDefenceMapBaseWidget>();
			copy.SetMap(defenceMap);
			copy.isVisible = true;
			draggableObject.transform.position = _content.transform.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!_isDragging)
			{
				return;
			}

			var point = uiCamera.ScreenToWorldPoint((Vector3)eventData.position);
			draggableObject.transform.position = new Vector3(point.x, point.y, _content.transform.position.z);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!_isDragging)
			{
				return;
			}

			_isDragging = false;
			draggableObject.GetComponent<ZUiDefenceMapBaseWidget>().isVisible = false;

			ZUiDefenceMapSlotBaseWidget target = null;
			foreach (var hovered in eventData.hovered)
			{
				target = hovered.GetComponentInParent<ZUiDefenceMapSlotBaseWidget>();
				if (target != null)
				{
					break;
				}
			}

			if (target != null && target != slot && target.CanSet(this))
			{
				StartCoroutine(CoMove(target));
			}
			else
			{
				_content.SetActive(true);
			}
		}

		private bool CanDrag()
		{
			return isDraggingEnabled && isInteractable && defenceMap != null &&
			       draggableObject != null && uiCamera != null;
		}

		/// <summary>
		/// The slot the map leaves lets it go first; when it refuses (e.g. the player keeps a
		/// running unsealing), the new slot does not take it.
		/// </summary>
		private IEnumerator CoMove(ZUiDefenceMapSlotBaseWidget target)
		{
			var job = slot != null
				? new ZJobSequenceBreakable(slot.GetResetJob(), target.GetSetJob(this))
				: new ZJobSequenceBreakable(target.GetSetJob(this));
			yield return this.ScheduleAndWaitJob(job);

			_content.SetActive(true);
		}
	}
}
