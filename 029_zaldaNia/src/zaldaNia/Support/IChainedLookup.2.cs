using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {
  /// <summary>
  /// An item lookup that can be chained to a next lookup.
  /// </summary>
  public interface IChainedLookup : ITypeLookup {
    /// <summary>
    /// Sets the next lookup in the chain.
    /// </summary>
    /// <param name="next">The next lookup.</param>
    void SetNext([NotNull] ITypeLookup next);
  }

  /// <summary>
  /// Registers chained lookups for types.
  /// </summary>
  public interface ILookupRegistry {
    /// <summary>
    /// Determines whether a lookup has been registered for the given type.
    /// </summary>
    bool HasLookup(System.Type t);

    /// <summary>
    /// Adds a lookup for the given type.
    /// </summary>
    void RegisterLookup(System.Type t, IChainedLookup lookup);

    /// <summary>
    /// Removes a lookup for the given type.
    /// </summary>
    void UnregisterLookup(System.Type t, IChainedLookup lookup);
  }

  /// <summary>
  /// Looks up an object of the given type for a subject.
  /// </summary>
  public delegate object TypeLookupHandler(object subject, System.Type type);

  /// <summary>
  /// Computes a result from a context.
  /// </summary>
  public delegate TResult ContextFunc<TResult, TContext>(TContext context);
}
