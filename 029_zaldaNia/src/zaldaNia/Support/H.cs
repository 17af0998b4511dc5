/*
 * Function delegate that computes a result from a context; note that the result type parameter
 * comes first.
 */
namespace zaldaNia.Support
{
    public delegate TResult ContextFunction<TResult, TContext>(TContext context);
}
