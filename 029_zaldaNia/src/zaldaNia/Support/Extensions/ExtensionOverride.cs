using zaldaNia.Support.Annotations;

namespace zaldaNia.Support.Extensions {

  /// <summary>
  /// Overrides a base implementation for an item.
  /// </summary>
  [CanBeNull]
  public delegate TResult ExtensionOverride<TContext, TResult>(TContext item, [CanBeNull] TResult baseImplementation) where TResult : class;
}
