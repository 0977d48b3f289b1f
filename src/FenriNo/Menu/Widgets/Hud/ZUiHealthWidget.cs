using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Menu.Utils;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets.Hud
{
	/// <summary>
	/// The hero's health in the game HUD and the stars it still earns: with the stars settings'
	/// health shares {3: 1, 2: 0.85, 1: 0.5}, 6 of 6 health keeps 3 stars, 5 keeps 1 and 2 keeps
	/// none. It follows the health changes of the gameplay bus while shown. The shield icon is
	/// shown by the HUD in the modes where the dungeon is shielded.
	/// </summary>
	public class ZUiHealthWidget : ZUiInteractableWidget,
		ZIEventHandler<ZGpEventHealthChanged>,
		FenriNo.Skeleton.Messages.ZIMessageHandler<ZGpEventHealthChanged>
	{
		[SerializeField]
		private Text _healthText;

		[SerializeField]
		private Image _healthBar;

		[SerializeField]
		private ZUiStarWidget[] _starWidgets;

		[SerializeField]
		private ZUiBaseWidget _shieldWidget;

		private ZStarsSettings _starsSettings;
		private int _maxHealth;
		private int _health;

		public IEnumerable<ZUiStarWidget> starWidgets
		{
			get { return _starWidgets; }
		}

		public ZUiBaseWidget shieldWidget
		{
			get { return _shieldWidget; }
		}

		/// <summary>
		/// Starts at full health.
		/// </summary>
		public void SetSettings(ZStarsSettings starsSettings, int maxHealth)
		{
			_starsSettings = starsSettings;
			_maxHealth = maxHealth;
			_health = maxHealth;
			ApplyHealth();
		}

		public void Handle(ZGpEventHealthChanged message)
		{
			_health = message.newValue;
			ApplyHealth();
		}

		protected override void DoDidShow(object context)
		{
			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHealthChanged>(this);
		}

		protected override void DoWillHide()
		{
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHealthChanged>(this);
		}

		/// <summary>
		/// The most stars whose health share the hero still has.
		/// </summary>
		private int GetStars()
		{
			float share = _maxHealth > 0 ? _health / (float)_maxHealth : 0f;
			int stars = 0;
			foreach (var pair in _starsSettings.healthPercentages)
			{
				if (share >= pair.Value && pair.Key > stars)
				{
					stars = pair.Key;
				}
			}

			return stars;
		}

		private void ApplyHealth()
		{
			_healthText.text = _health.GetString();
			_healthBar.fillAmount = _maxHealth > 0 ? Mathf.Clamp01(_health / (float)_maxHealth) : 0f;

			int stars = GetStars();
			for (int i = 0; i < _starWidgets.Length; i++)
			{
				_starWidgets[i].Reset(i < stars);
			}
		}
	}
}
