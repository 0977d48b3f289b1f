using UnityEngine;

namespace JalriNor.Global.Dhud
{
	/// <summary>
	/// A part of the debug menu: once set up it adds its items (buttons, editors, read-outs) to the
	/// menu builder.
	/// </summary>
	public abstract class ZDhudModule : MonoBehaviour
	{
		protected ZDhudMenuBuilder menuBuilder { get; private set; }

		public void Setup(ZDhudMenuBuilder builder)
		{
			menuBuilder = builder;
			DoSetup();
		}

		protected abstract void DoSetup();
	}
}
