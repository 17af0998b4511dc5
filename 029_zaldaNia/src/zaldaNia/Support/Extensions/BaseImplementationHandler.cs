using zaldaNia.Support.Annotations;

namespace zaldaNia.Support.Extensions
{
  ///<summary>
  /// Extends a base implementation for the given item. 
  ///</summary>
  [CanBeNull]
  public delegate TResult BaseImplementationHandler<TContext,TResult>( TContext item, [CanBeNull] TResult baseImplementation )
    where TResult : class;
}
