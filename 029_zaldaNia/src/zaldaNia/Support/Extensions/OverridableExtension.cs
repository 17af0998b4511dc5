using zaldaNia.Support.Annotations;

namespace zaldaNia.Support.Extensions {
  /// <summary>
  /// An extension that may override a base implementation for an item.
  /// </summary>
  [CanBeNull]
  public delegate TResult OverridableExtension<TContext, TResult>(TContext item, [CanBeNull] TResult baseImplementation) where TResult : class;
}
