using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Keeps the crossings (<see cref="PolylineEdgeRoute"/>) of the routed edges that pass through one
  /// partition cell, so that the path search can price a new route against those already found.
  /// Each crossing is held as a <see cref="CellEntry"/>, which is also listed for its edge under
  /// <see cref="EdgeRouter.RegisteredEdgeInfoDpKey"/>, so that a rerouted edge can take its
  /// crossings out of their cells and put them back.
  /// </summary>
  internal class CellEdgeSegmentManager
  {
    private readonly PartitionCell cell;
    private readonly LayoutGraph graph;
    private readonly IList entries = new ObjectList();

    internal CellEdgeSegmentManager( PartitionCell cell, LayoutGraph graph )
    {
      this.cell = cell;
      this.graph = graph;
    }

    internal virtual PartitionCell Cell
    {
      get { return cell; }
    }

    /// <summary>
    /// The registered entries of the cell.
    /// </summary>
    internal virtual IList Entries
    {
      get { return entries; }
    }

    /// <summary>
    /// Registers the crossing in this cell and lists its entry for the crossing's edge.
    /// </summary>
    internal virtual CellEntry Add( PolylineEdgeRoute edgeCellInfo )
    {
      CellEntry entry = new CellEntry( this, edgeCellInfo );
      entry.Register();
      IEdgeMap registered = graph != null ? graph.GetDataProvider( EdgeRouter.RegisteredEdgeInfoDpKey ) as IEdgeMap : null;
      if (registered != null)
      {
        DoublyLinkedList list = (DoublyLinkedList) registered.Get( edgeCellInfo.Edge );
        if (list == null)
        {
          list = new DoublyLinkedList();
          registered.Set( edgeCellInfo.Edge, list );
        }
        list.Add( entry );
      }
      return entry;
    }

    /// <summary>
    /// A crossing registered in a cell.
    /// </summary>
    internal class CellEntry
    {
      private readonly CellEdgeSegmentManager manager;
      private readonly PolylineEdgeRoute info;

      internal CellEntry( CellEdgeSegmentManager manager, PolylineEdgeRoute info )
      {
        this.manager = manager;
        this.info = info;
      }

      internal virtual PolylineEdgeRoute Info
      {
        get { return info; }
      }

      internal virtual void Register()
      {
        if (!manager.entries.Contains( this ))
        {
          manager.entries.Add( this );
        }
      }

      internal virtual void Unregister()
      {
        manager.entries.Remove( this );
      }
    }
  }
}
