using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// An item lookup that delegates to a next lookup.
  /// </summary>
  public interface IChainedItemLookup : ITypeLookup {
    /// <summary>
    /// Sets the lookup that requests are passed on to; it must not be null.
    /// </summary>
    void SetNext([NotNull] ITypeLookup next);
  }
}
