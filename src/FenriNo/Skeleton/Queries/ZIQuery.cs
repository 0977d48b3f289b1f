namespace FenriNo.Skeleton.Queries
{
	/// <summary>
	/// A question put to the query bus; its handler answers through an out parameter.
	/// </summary>
	public interface ZIQuery
	{
	}
}
