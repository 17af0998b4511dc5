namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// A cell listener that can be configured and reset.
  /// </summary>
  public interface IPolylineCellRouter : CellEvents.ICellListener
  {
    /// <summary>
    /// Because it is an ICellListener, a router can be registered through
    /// ICellListenerRegistry.AddListener.
    /// </summary>
    void Configure(tkofamgirajdbsibehbcatg configuration, fbllnkihkbhcni graphPartition);

    void Reset();
  }
}
