/*
 * Routes queries to handlers registered by query and result type. GetResult returns the answer for
 * a given query through those handlers.
 */
namespace FenriNo.Skeleton.Queries
{
	public interface ZIQueryDispatcher
	{
        void RegisterHandler<TQuery, TResult>(ZIQueryHandler<TQuery, TResult> handler) where TQuery : ZIQuery;

        void UnRegisterHandler<TQuery, TResult>(ZIQueryHandler<TQuery, TResult> handler) where TQuery : ZIQuery;

		TResult GetResult<TQuery, TResult>(TQuery query) where TQuery : ZIQuery;

	}
}
