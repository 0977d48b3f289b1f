using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// Game objects by key (chest views by chest type).
	/// </summary>
	[Serializable]
	public class StringGameobjectDictionary : Dictionary<string, GameObject>
	{
	}
}
