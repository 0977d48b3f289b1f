using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Where an action appears in an editor's menu and the name it is created with.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ZAttActionEditor : Attribute
	{
		public string menuPath { get; private set; }

		public string actionName { get; private set; }

		public ZAttActionEditor(string menuPath, string actionName)
		{
			this.menuPath = menuPath;
			this.actionName = actionName;
		}
	}
}
