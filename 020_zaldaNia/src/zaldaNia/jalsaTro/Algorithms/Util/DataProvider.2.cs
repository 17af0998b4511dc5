using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
  /// <summary>
  /// A data provider maps data objects, e.g., nodes and edges of a graph, to data values.
  /// </summary>
  public abstract class DataProvider : DataAccessor
  {
    /// <summary>
    /// Protected because the class is abstract and only subclasses construct it.
    /// </summary>
    protected DataProvider()
    {
    }

    /// <summary>
    /// Gets the object provided for a data object.
    /// </summary>
    /// <param name="dataHolder">The data object container.</param>
    /// <returns>The data value associated with the data object.</returns>
    /// <seealso cref="DataProvider"/>
    public virtual Object Get(Object dataHolder)
    {
      // Each typed getter throws unless overridden, so a subclass only needs to override the
      // accessors for the value kinds it actually holds.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the <c>int</c> value provided for a data object.
    /// </summary>
    /// <param name="dataHolder">The data object container.</param>
    /// <returns>The data value associated with the data object.</returns>
    /// <seealso cref="DataProvider"/>
    public virtual int GetInt(Object dataHolder)
    {
      // The typed getters do not fall back on Get, so overriding Get alone leaves GetInt throwing.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the <c>double</c> value provided for a data object.
    /// </summary>
    /// <param name="dataHolder">The data object container.</param>
    /// <returns>The data value associated with the data object.</returns>
    /// <seealso cref="DataProvider"/>
    public virtual double GetDouble(Object dataHolder)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the <c>bool</c> value provided for a data object.
    /// </summary>
    /// <param name="dataHolder">The data object container.</param>
    /// <returns>The data value associated with the data object.</returns>
    /// <seealso cref="DataProvider"/>
    public virtual bool GetBool(Object dataHolder)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns false for every data object, so callers treat each value as explicitly set unless a
    /// subclass overrides this to report defaults.
    /// </summary>
    public virtual bool IsDefault(Object dataHolder)
    {
      return false;
    }
  }
}
