namespace JalriNor
{
	/// <summary>
	/// A job answered with a ZAnsSimple or a subclass of it.
	/// </summary>
	public abstract class ZJobSimple<TAns> : ZJob<TAns>, ZIJobSimple where TAns : ZAnsSimple
	{
	}
}
