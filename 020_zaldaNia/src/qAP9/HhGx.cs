namespace qAP9
{
  /// <summary>
	/// Cell of a list that holds an element and references to the
	/// next and the previous cell.
	/// </summary>
  public sealed class HhGx {
    /// <summary>
    /// Gets the next element in the list.
    /// </summary>
    internal HhGx yhGJ;

    /// <summary>
    /// Gets the previous element in the list.
    /// </summary>
    internal HhGx RhGK;

    /**
    * Gets the element which is contained in the list element.
    */
    internal object dhGC;

    /**
      * Allows to set the element which is contained in the list element.
    */
    internal HhGx(object a) {
      dhGC = a;
    }
    /**
      * Allows to get a reference to the next list element.
    */
    [return: CanBeNull]
    public HhGx ShGg() {
      return(yhGJ);
    }
    /**
      * Allows to get a reference to the previous list element.
    */
    [return: CanBeNull]
    public HhGx dhG5() {
      return(RhGK);
    }

    /**
      * Gets the element which is contained in the list element.
    */
    [CanBeNull]
    public object AhGX {
      get { return dhGC; } set{ dhGC = value; } 
    }
  }
}
