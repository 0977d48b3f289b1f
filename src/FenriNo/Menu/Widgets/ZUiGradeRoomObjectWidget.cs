using FenriNo.Common.Settings.Gameplay;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// One grade of a room object: its number and the damage and health it gives. A stat the
	/// grade does not change is hidden.
	/// </summary>
	public class ZUiGradeRoomObjectWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Text _gradeText;

		[SerializeField]
		private GameObject _damageContent;

		[SerializeField]
		private Text _damageText;

		[SerializeField]
		private GameObject _healthContent;

		[SerializeField]
		private Text _healthText;

		public void ApplySettings(ZGradeRoomObjectSettings settings)
		{
			_gradeText.text = settings.grade.GetString();

			var damage = settings.modifiers.Find(x => x is ZGradeDamageModifierSettings);
			_damageContent.SetActive(damage != null);
			_damageText.text = damage != null ? damage.value.GetString() : string.Empty;

			var health = settings.modifiers.Find(x => x is ZGradeHealthModifierSettings);
			_healthContent.SetActive(health != null);
			_healthText.text = health != null ? health.value.GetString() : string.Empty;
		}
	}
}
