using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// The modes a parameter type may be set to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ZAttSupportedModes : Attribute
	{
		public ZActionParam.Mode[] modes { get; private set; }

		public ZAttSupportedModes(params ZActionParam.Mode[] modes)
		{
			this.modes = modes;
		}
	}
}
