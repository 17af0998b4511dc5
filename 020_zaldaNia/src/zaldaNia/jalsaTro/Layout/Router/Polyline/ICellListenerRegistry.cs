namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{

  /// <summary>
  /// Provides functionality to inform about created cells.
  /// </summary>
  public interface ICellListenerRegistry
  {

    /// <summary>
    /// Registers a new listener that is informed about created cells.
    /// </summary>
    /// <param name="listener">The listener that is informed about created cells.</param>
    void AddListener(CellEvents.ICellListener listener);

    /// <summary>
    /// Unregisters the given listener to get informed about created cells.
    /// </summary>
    /// <param name="listener">The listener that is informed about created cells.</param>
    void RemoveListener(CellEvents.ICellListener listener);

  }

}
