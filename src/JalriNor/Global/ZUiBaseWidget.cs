using System;
using System.Collections;
using UnityEngine;
using JalriNor.Skeleton;

namespace JalriNor.Global
{
	/// <summary>
	/// Base of every view part: screens, popups, frames, their controllers and the widgets inside
	/// them. A widget is inited once, then shown and hidden any number of times; each show and
	/// hide goes through the Do* hooks of the subclass and raises the matching events, whose
	/// context is the one given to Show or Hide. The did-show and did-hide come at the end of the
	/// transition, a frame later (on the job manager's frame loop), so the caller's next lines run
	/// before them; a show or hide that begins before then ends the pending one first.
	/// </summary>
	public class ZUiBaseWidget : MonoBehaviour
	{
		public delegate void widgetEventHandler(ZUiBaseWidget sender, object context);

		public event widgetEventHandler eventWillShow;
		public event widgetEventHandler eventDidShow;
		public event widgetEventHandler eventWillHide;
		public event widgetEventHandler eventDidHide;

		[SerializeField]
		private string _uiName;

		private bool _isInited;
		private bool _isShown;
		private Action _pendingDid;

		#region Properties

		/// <summary>
		/// The key the UI manager knows this widget by. Without one set, the game object's name.
		/// </summary>
		public string uiName
		{
			get { return string.IsNullOrEmpty(_uiName) ? gameObject.name : _uiName; }
			set { _uiName = value; }
		}

		public bool isInited
		{
			get { return _isInited; }
		}

		/// <summary>
		/// True from the start of Show until the start of Hide.
		/// </summary>
		public bool isShown
		{
			get { return _isShown; }
		}

		public bool isVisible
		{
			get { return gameObject.activeSelf; }
			set
			{
				gameObject.SetActive(value);
				DoSetVisibility(value);
			}
		}

		#endregion

		#region Public Methods

		public void Init()
		{
			if (_isInited)
			{
				return;
			}

			_isInited = true;
			DoInit();
		}

		/// <summary>
		/// Called by the UI manager once all views exist, before anything is shown.
		/// </summary>
		public virtual void Setup()
		{
		}

		public void Show(object context = null)
		{
			if (_isShown)
			{
				return;
			}

			Init();
			EndTransition();
			_isShown = true;
			isVisible = true;

			DoWillShow(context);
			Raise(eventWillShow, context);

			StartTransition(() =>
			{
				DoDidShow(context);
				Raise(eventDidShow, context);
			});
		}

		public void Hide(object context = null)
		{
			if (!_isShown)
			{
				return;
			}

			EndTransition();
			_isShown = false;

			DoWillHide();
			Raise(eventWillHide, context);

			isVisible = false;

			StartTransition(() =>
			{
				DoDidHide();
				Raise(eventDidHide, context);
			});
		}

		#endregion

		#region Hooks

		protected virtual void DoInit()
		{
		}

		protected virtual void DoWillShow(object context)
		{
		}

		protected virtual void DoDidShow(object context)
		{
		}

		protected virtual void DoWillHide()
		{
		}

		protected virtual void DoDidHide()
		{
		}

		protected virtual void DoSetVisibility(bool value)
		{
		}

		#endregion

		private void StartTransition(Action did)
		{
			_pendingDid = did;
			ZNewGlob<ZJobManager>.instance.StartCoroutine(CoTransition(did));
		}

		private IEnumerator CoTransition(Action did)
		{
			yield return null;
			// A widget destroyed meanwhile ends with its object, as its own coroutine would.
			if (this != null && _pendingDid == did)
			{
				EndTransition();
			}
		}

		/// <summary>
		/// Runs the pending did-show or did-hide, if any.
		/// </summary>
		private void EndTransition()
		{
			Action did = _pendingDid;
			_pendingDid = null;
			if (did != null)
			{
				did();
			}
		}

		private void Raise(widgetEventHandler handler, object context)
		{
			if (handler != null)
			{
				handler(this, context);
			}
		}
	}
}
