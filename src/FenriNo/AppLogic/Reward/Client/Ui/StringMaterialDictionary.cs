using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
	/// <summary>
	/// Materials by key.
	/// </summary>
	[Serializable]
	public class StringMaterialDictionary : Dictionary<string, Material>
	{
	}
}
