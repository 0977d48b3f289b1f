using System;
using System.Collections.Generic;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The skeleton animation of each king animation of the result screen, by name.
	/// </summary>
	[Serializable]
	public class ZKingAnimationsDictionary : Dictionary<ZKingAnimationName, string>
	{
	}
}
