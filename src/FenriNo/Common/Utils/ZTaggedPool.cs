using Lean.Pool;

namespace FenriNo.Common.Utils
{
	/// <summary>
	/// A pool known by a tag, among the pools of a tagged pool factory.
	/// </summary>
	public abstract class ZTaggedPool : LeanGameObjectPool
	{
		public new abstract string tag { get; }
	}
}
