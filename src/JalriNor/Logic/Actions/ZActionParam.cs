using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// A parameter of an action: a value set on the action (Direct), the value under a key of the
	/// context the action is played with (FromContext, falling back to the value set when the
	/// context has no such key), or an object found by its path below the object playing the
	/// action (FromPath).
	/// </summary>
	[Serializable]
	public abstract class ZActionParam
	{
		public enum Mode
		{
			Direct,
			FromContext,
			FromPath
		}

		// Serialized, as a prefab holds them, so a copy of the action (a pooled widget's) keeps them.
		[field: UnityEngine.SerializeField]
		public Mode paramMode { get; set; }

		[field: UnityEngine.SerializeField]
		public string contextKey { get; set; }

		[field: UnityEngine.SerializeField]
		public string path { get; set; }

		public string GetPath()
		{
			return path;
		}
	}
}
