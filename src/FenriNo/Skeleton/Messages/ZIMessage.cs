namespace FenriNo.Skeleton.Messages
{
	/// <summary>
	/// A message on a bus. The bus hands each handler a clone, so every message clones itself.
	/// </summary>
	public interface ZIMessage : System.ICloneable
	{
	}
}
