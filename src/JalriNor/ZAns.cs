namespace JalriNor
{
	/// <summary>
	/// The answer a job is fetched with.
	/// </summary>
	public abstract class ZAns
	{
		public abstract bool isSuccessful { get; }
	}
}
