using System;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
  /// <summary>
  /// Base class for implementing a <see cref="DataProvider" /> instance.
  /// </summary>
  /// <remarks>
  /// 
  /// Caveat:
  /// Clients which create implementations of the interface <see cref="DataProvider" /> should
  /// consider overriding all necessary methods of this class. The default
  /// implementations of <see cref="M:zaldaNia.jalsaTro.Algorithms.Util.DataProviderBase.GetInt(System.Object)" />, <see cref="M:zaldaNia.jalsaTro.Algorithms.Util.DataProviderBase.GetDouble(System.Object)" /> and <see cref="M:zaldaNia.jalsaTro.Algorithms.Util.DataProviderBase.GetBool(System.Object)" /> throw
  /// a <see cref="T:System.NotSupportedException" />.
  /// 
  /// </remarks>
  public abstract class DataProviderBase : DataProvider
  {
    /// <summary>
    /// Creates a new instance of <see cref="T:zaldaNia.jalsaTro.Algorithms.Util.DataProviderBase" />.
    /// </summary>
    protected DataProviderBase()
    {

    }

    /// <summary>
    /// This default implementation throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    public virtual object Get(object dataHolder)
    {
      // Every getter throws rather than returning a default such as null, 0 or false, so a lookup
      // the subclass does not supply fails at once instead of passing off a fake value as real
      // data.
      throw new NotSupportedException();
    }

    /// <summary>
    /// This default implementation throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    public virtual int GetInt(object dataHolder)
    {
      // Overriding Get does not cover this; each typed getter must be overridden separately.
      throw new NotSupportedException();
    }

    /// <summary>
    /// This default implementation throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    public virtual double GetDouble(object dataHolder)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This default implementation throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    public virtual bool GetBool(object dataHolder)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This default implementation returns <see langword="false" />.
    /// </summary>
    public virtual bool HasValue(object dataHolder)
    {
      // Answering false matches the throwing getters: a caller that checks HasValue before reading
      // never reaches the NotSupportedException, so a subclass that overrides a getter should
      // override this as well.
      return false;
    }
  }
}
