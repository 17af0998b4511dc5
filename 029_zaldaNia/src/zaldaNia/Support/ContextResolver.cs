/*
 * Declares a callback that computes a result from a given context.
 */
using zaldaNia.Support;

namespace zaldaNia.Support
{
  public delegate TResult ContextResolver<TResult, TContext>(TContext context);
}
