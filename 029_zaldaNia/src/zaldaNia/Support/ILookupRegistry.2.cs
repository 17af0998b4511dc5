using System;

namespace zaldaNia.Support {

  /// <summary>
  /// Registers chained lookups for types.
  /// </summary>
  public interface ILookupRegistry {
    /// <summary>
    /// Registers and unregisters chained lookups for a type, and tells whether one is registered.
    /// </summary>
    bool IsRegistered(Type t);
    void Register(Type t, IChainedItemLookup lookup);
    void Unregister(Type t, IChainedItemLookup lookup);
  }
}
