/*
 * Holds the serialized person key of one tutorial dialog icon, which the dialog popup matches
 * against each phrase's person.
 */
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.Menu.Common;

namespace FenriNo.Menu.Popups.Tutorial
{
	public class ZUiPersonIconWidget : ZUiBaseWidget
	{
		[ZAttStringEnum(typeof(ZUiPersonKey))]
		[SerializeField]
		private string _person;

		public string person{ get { return _person; } }
	}
}
