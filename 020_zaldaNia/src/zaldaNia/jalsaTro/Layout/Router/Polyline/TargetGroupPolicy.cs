using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Keeps the edges of one target group (<see cref="PortConstraintKeys.TargetGroupIdDpKey"/>) together
  /// at their common target: charges the invalid edge grouping penalty where a route enters the
  /// target from another cell than the first route of its group found.
  /// </summary>
  public class TargetGroupPolicy : PathSearchPolicy
  {
    private readonly HashMapping lastCells = new HashMapping();

    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      if (!Context.ContainsTarget( enteredCell ) || Context.ContainsTarget( currentEntrance.Cell ))
        return 0;
      object key = SourceGroupPolicy.GetGroupKey( Configuration.Graph, Context.CurrentEdge, false );
      PartitionCell last = key != null ? (PartitionCell) lastCells.Get( key ) : null;
      return last != null && last != currentEntrance.Cell
          ? Context.CurrentEdgeLayoutDescriptor.PenaltySettings.InvalidEdgeGroupingPenalty : 0;
    }

    protected internal override void CommitPath( Path path )
    {
      object key = SourceGroupPolicy.GetGroupKey( Configuration.Graph, path.Edge, false );
      if (key != null && path.Length() > 1 && lastCells.Get( key ) == null)
        lastCells.Put( key, path.GetEntrance( path.Length() - 2 ).Cell );
    }

    protected internal override void Cleanup()
    {
      lastCells.Clear();
      base.Cleanup();
    }
  }
}
