using System;

namespace zaldaNia.jalsaTro.Algorithms.Util {
  /// <summary>
  /// Base class for <see cref="T:zaldaNia.jalsaTro.Algorithms.IDataProvider" />s that don't have a specialized
  /// implementation in .NET.
  /// </summary>
  public abstract class DataProvider : IDataProvider {
    /// <summary>
    /// Default implementation.
    /// </summary>
    /// <returns>Throws NotSupportedException.</returns>
    /// <see cref="M:zaldaNia.jalsaTro.Algorithms.IDataProvider.Get(System.Object)" />
    public virtual object Get(object dataHolder) {
      // Every getter throws rather than returning null or zero, so asking for an unprovided kind
      // fails loudly instead of yielding a value that looks valid.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Default implementation.
    /// </summary>
    /// <returns>Throws NotSupportedException.</returns>
    /// <see cref="M:zaldaNia.jalsaTro.Algorithms.IDataProvider.GetInt(System.Object)" />
    public virtual int GetInt(object dataHolder) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Default implementation.
    /// </summary>
    /// <returns>Throws NotSupportedException.</returns>
    /// <see cref="M:zaldaNia.jalsaTro.Algorithms.IDataProvider.GetDouble(System.Object)" />
    public virtual double GetDouble(object dataHolder) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Default implementation.
    /// </summary>
    /// <returns>Throws NotSupportedException.</returns>
    /// <see cref="M:zaldaNia.jalsaTro.Algorithms.IDataProvider.GetBool(System.Object)" />
    public virtual bool GetBool(object dataHolder) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Default implementation.
    /// </summary>
    /// <returns>Returns false.</returns>
    public virtual bool IsDefault(object dataHolder) {
      // Answers false for every holder and never throws, so callers may check for a default even
      // on providers that store nothing.
      return false;
    }

    /// <summary>
    /// Abstract with a protected constructor, so only a subclass can exist; it overrides just the
    /// getters for the kinds of value it really stores.
    /// </summary>
    protected DataProvider() {
    }
  }
}
