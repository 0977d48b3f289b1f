using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.Managers
{
	/// <summary>
	/// Sound clips by key.
	/// </summary>
	[Serializable]
	public class StringAudioClipDictionary : Dictionary<string, AudioClip>
	{
	}
}
