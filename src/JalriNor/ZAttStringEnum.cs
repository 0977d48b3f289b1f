using System;

namespace JalriNor
{
	/// <summary>
	/// Marks a string field whose values are the string constants of enumType, as an editor would
	/// offer them; isFlags allows several of them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	public class ZAttStringEnum : Attribute
	{
		public Type enumType { get; private set; }

		public bool isFlags { get; private set; }

		public ZAttStringEnum(Type enumType, bool isFlags = false)
		{
			this.enumType = enumType;
			this.isFlags = isFlags;
		}
	}
}
