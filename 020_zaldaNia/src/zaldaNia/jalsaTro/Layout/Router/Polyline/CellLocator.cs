using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Finds where an edge's registered crossings lie in the cells of a path.
  /// </summary>
  internal class CellLocator
  {
    private readonly Edge edge;

    internal CellLocator( Edge edge )
    {
      this.edge = edge;
    }

    /// <summary>
    /// The cells of the path's entrances, from source to target, or from target to source when
    /// <paramref name="reverse"/> is set.
    /// </summary>
    internal virtual IList GetCellPath( Path path, bool reverse )
    {
      DoublyLinkedList cells = new DoublyLinkedList();
      for (int i = 0; i < path.Length(); i++)
      {
        if (reverse)
          cells.AddFirst( path.GetEntrance( i ).Cell );
        else
          cells.Add( path.GetEntrance( i ).Cell );
      }
      return cells;
    }

    /// <summary>
    /// The entries of this locator's edge registered in the given cells, in the cells' order.
    /// </summary>
    internal virtual IList GetCellInfos( IList cellPath )
    {
      IList result = new ObjectList();
      IIterator cells = cellPath.GetIterator();
      while (cells.HasNext)
      {
        CellEdgeSegmentManager manager = ((PartitionCell) cells.Next()).GetSegmentManager();
        if (manager == null)
          continue;
        IIterator entries = manager.Entries.GetIterator();
        while (entries.HasNext)
        {
          CellEdgeSegmentManager.CellEntry entry = (CellEdgeSegmentManager.CellEntry) entries.Next();
          if (entry.Info.Edge == edge)
            result.Add( entry );
        }
      }
      return result;
    }

    /// <summary>
    /// The middle of the entry's enter interval, or of its exit interval when <paramref name="atExit"/>
    /// is set (the other one where that is missing).
    /// </summary>
    internal virtual Point2D GetLocation( CellEdgeSegmentManager.CellEntry entry, bool atExit )
    {
      CellInterval interval = atExit ? entry.Info.ExitInterval : entry.Info.EnterInterval;
      if (interval == null)
        interval = atExit ? entry.Info.EnterInterval : entry.Info.ExitInterval;
      if (interval == null)
        return new Point2D( (entry.Info.Cell.MinX + entry.Info.Cell.MaxX) * 0.5, (entry.Info.Cell.MinY + entry.Info.Cell.MaxY) * 0.5 );
      return interval.Vertical
          ? new Point2D( interval.Location, interval.Range.Center )
          : new Point2D( interval.Range.Center, interval.Location );
    }
  }
}
