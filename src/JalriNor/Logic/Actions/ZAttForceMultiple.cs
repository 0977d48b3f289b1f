using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Whether a parameter field takes several values (GetMultiple) or one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ZAttForceMultiple : Attribute
	{
		public bool isMultiple { get; private set; }

		public ZAttForceMultiple(bool isMultiple)
		{
			this.isMultiple = isMultiple;
		}
	}
}
