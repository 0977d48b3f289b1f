/*
 * Answers one query type, giving the result through an out parameter.
 */
namespace FenriNo.Skeleton.Queries
{
	public interface ZIQueryHandler<in TQuery, TResult>
		where TQuery : ZIQuery
	{
		void Handle(TQuery message, out TResult result);
	}
}
