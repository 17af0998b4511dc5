using zaldaNia.Support.Annotations;

namespace zaldaNia.Support.Extensions
{
    /// <summary>
    /// Takes an item and a base implementation that may be null, and returns a result that may also
    /// be null.
    /// </summary>
    [CanBeNull]
    public delegate TResult ExtensionOverride<TContext, TResult>(TContext item, [CanBeNull] TResult baseImplementation) where TResult : class;
}
