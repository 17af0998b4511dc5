namespace zaldaNia.jalsaTro.Util
{
  /// <summary>
  ///  Interface for objects that refer to a (key,value) pair.
  /// </summary>
  public interface IMapEntry
  {
    /// <summary> 
    ///  Returns the key of this object.
    /// </summary>
    object Key { get; }

    /// <summary> 
    ///  Returns the value of this object.
    /// </summary>
    object Value { get; }

    /// <summary> 
    ///  Sets the second part of this object to the given object.
    /// </summary>
    /// <param name="value">The new value of the second part.</param> 
    /// <returns>The old value of the second part.</returns>
    object SetValue(object value);

  }
  
}
