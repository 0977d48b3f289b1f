namespace JalriNor
{
	/// <summary>
	/// A job whose answer is a ZAnsSimple.
	/// </summary>
	public interface ZIJobSimple : ZIJob
	{
	}
}
