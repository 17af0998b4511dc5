using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  /// <summary>
  /// Provides item specific lookup functionality.
  /// </summary>
  public interface IChainedLookup
  {
    ///<summary>
    /// Does context lookup w.r.t. the subject item.
    ///</summary>
    [CanBeNull]
    object Lookup(object item, [NotNull] System.Type type);
  }

  /// <summary>
  /// A lookup that can be chained to a next lookup.
  /// </summary>
  public interface ILookupChain : IChainedLookup
  {
    ///<summary>
    /// Sets the next lookup in the chain.
    ///</summary>
    void SetNext([NotNull] IChainedLookup next);
  }

  /// <summary>
  /// Registers lookup chains for types.
  /// </summary>
  public interface ILookupRegistry
  {
    ///<summary>
    /// Returns whether a lookup is registered for the given type.
    ///</summary>
    bool HasLookup(System.Type t);

    ///<summary>
    /// Registers the given lookup for the given type.
    ///</summary>
    void Register(System.Type t, ILookupChain lookup);

    ///<summary>
    /// Unregisters the given lookup for the given type.
    ///</summary>
    void Unregister(System.Type t, ILookupChain lookup);
  }
}
