namespace zaldaNia.jalsaTro.Algorithms.Util {
  /// <summary>
  /// Every lookup refuses unless overridden, so a subclass supplies only the kinds of value it
  /// holds; callers must know which typed getter a given provider supports.
  /// </summary>
  public abstract class DataProvider : DataProviderBase {
    /// <summary>
    /// Queries the value of the data at a given data holder.
    /// </summary>
    /// <param name="dataHolder">
    /// the item from which the data should be retrieved
    /// </param>
    /// <returns>
    /// the value of the data located at <c>dataHolder</c>
    /// </returns>
    /// <exception cref="System.NotSupportedException">
    /// if the subclass does not provide this kind of data
    /// </exception>
    public virtual object Get(object dataHolder) {
      // Overriding Get does not make GetInt, GetDouble or GetBool work; each typed getter throws
      // on its own until overridden too.
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Queries the value of the integer data at a given data holder.
    /// </summary>
    /// <param name="dataHolder">
    /// the item from which the data should be retrieved
    /// </param>
    /// <returns>
    /// the value of the data located at <c>dataHolder</c>
    /// </returns>
    /// <exception cref="System.NotSupportedException">
    /// if the subclass does not provide this kind of data
    /// </exception>
    public virtual int GetInt(object dataHolder) {
      // A subclass that stores boxed numbers must convert here itself, since GetInt never falls
      // back to Get.
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Queries the value of the double data at a given data holder.
    /// </summary>
    /// <param name="dataHolder">
    /// the item from which the data should be retrieved
    /// </param>
    /// <returns>
    /// the value of the data located at <c>dataHolder</c>
    /// </returns>
    /// <exception cref="System.NotSupportedException">
    /// if the subclass does not provide this kind of data
    /// </exception>
    public virtual double GetDouble(object dataHolder) {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Queries the value of the boolean data at a given data holder.
    /// </summary>
    /// <param name="dataHolder">
    /// the item from which the data should be retrieved
    /// </param>
    /// <returns>
    /// the value of the data located at <c>dataHolder</c>
    /// </returns>
    /// <exception cref="System.NotSupportedException">
    /// if the subclass does not provide this kind of data
    /// </exception>
    public virtual bool GetBool(object dataHolder) {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Determines whether data has been defined for the item <paramref name="dataHolder"/>.
    /// </summary>
    /// <param name="dataHolder">the item to check for data</param>
    /// <returns>
    /// <c>true</c> if <paramref name="dataHolder"/> has defined data,
    /// <c>false</c> if no data has been defined for <paramref name="dataHolder"/>.
    /// </returns>
    public virtual bool IsDefined(object dataHolder) {
      // Returning false by default means no item counts as having data until a subclass overrides
      // this, even if it overrides a getter.
      return false;
    }

    /// <summary>
    /// Protected so only subclasses can be created; the class itself supplies no data.
    /// </summary>
    protected DataProvider() {
    }
  }
}
