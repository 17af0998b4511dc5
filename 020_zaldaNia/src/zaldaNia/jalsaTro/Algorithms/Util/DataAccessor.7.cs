namespace zaldaNia.jalsaTro.Algorithms.Util
{
  ///<summary>
  /// Base class for classes that provide values associated with elements. This implementation should be overridden.
  ///</summary>
  public abstract class DataAccessor : DataProvider {
    /// <summary>
    /// Returns the object associated with the element.
    /// </summary>
    /// <param name="dataHolder">the element to retrieve the associated information for. Must not be null.</param>
    ///<returns>The object value associated with <code>dataHolder</code>.</returns>
    public virtual object Get(object dataHolder)
    {
      // Each getter is independent: overriding Get does not make GetInt, GetDouble or GetBool
      // work, since none of them falls back to another.
      throw new System.NotSupportedException();
    }

    ///<summary>
    /// Returns the int value associated with the specified element.
    ///</summary>
    ///
    ///<param name="dataHolder">the element to retrieve the associated information for. Must not be null.</param>
    ///
    ///<returns>The int value associated with <code>dataHolder</code>.</returns>
    public virtual int GetInt(object dataHolder)
    {
      // A subclass that stores ints must override this itself, because nothing unboxes the result
      // of Get.
      throw new System.NotSupportedException();
    }

    ///<summary>
    /// Returns the double value associated with the specified element.
    ///</summary>
    ///
    ///<param name="dataHolder">the element to retrieve the associated information for. Must not be null.</param>
    ///
    ///<returns>The double value associated with <code>dataHolder</code>.</returns>
    public virtual double GetDouble(object dataHolder)
    {
      throw new System.NotSupportedException();
    }

    ///<summary>
    /// Returns the boolean value associated with the specified element.
    ///</summary>
    ///
    ///<param name="dataHolder">the element to retrieve the associated information for. Must not be null.</param>
    ///
    ///<returns>The boolean value associated with <code>dataHolder</code>.</returns>
    public virtual bool GetBool(object dataHolder)
    {
      throw new System.NotSupportedException();
    }

    ///<summary>
    /// Returns whether a value is associated with the specified element.
    ///</summary>
    ///
    ///<param name="dataHolder">the element to check.</param>
    ///
    ///<returns>false in this implementation.</returns>
    public virtual bool IsDefined(object dataHolder)
    {
      // Returning false here is consistent with every getter throwing, so a subclass that supplies
      // values should override this too; otherwise callers that check first will never call the
      // getters.
      return false;
    }

    /// <summary>
    /// The constructor is protected because the class is abstract and only subclasses construct it.
    /// </summary>
    protected DataAccessor()
    {
    }

  }
}
