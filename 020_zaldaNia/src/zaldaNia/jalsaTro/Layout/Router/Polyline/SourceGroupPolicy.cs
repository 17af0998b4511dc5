using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Keeps the edges of one source group (<see cref="PortConstraintKeys.SourceGroupIdDpKey"/>) together
  /// at their common source: charges the invalid edge grouping penalty where a route leaves the
  /// source through another cell than the first route of its group found.
  /// </summary>
  public class SourceGroupPolicy : PathSearchPolicy
  {
    private readonly HashMapping firstCells = new HashMapping();

    /// <summary>
    /// The key of the edge's group at the given end: the node and the group id; null without an id.
    /// </summary>
    internal static object GetGroupKey( LayoutGraph graph, Edge edge, bool source )
    {
      IDataAccessor dp = graph.GetDataProvider( source ? PortConstraintKeys.SourceGroupIdDpKey : PortConstraintKeys.TargetGroupIdDpKey );
      object id = dp != null ? dp.Get( edge ) : null;
      if (id == null)
        return null;
      return new System.Collections.DictionaryEntry( source ? edge.Source : edge.Target, id );
    }

    protected internal override double GetFastCosts( SearchEntrance entrance )
    {
      if (!PortCandidatePolicy.IsStart( entrance ))
        return 0;
      object key = GetGroupKey( Configuration.Graph, Context.CurrentEdge, true );
      PartitionCell first = key != null ? (PartitionCell) firstCells.Get( key ) : null;
      return first != null && first != entrance.Cell
          ? Context.CurrentEdgeLayoutDescriptor.PenaltySettings.InvalidEdgeGroupingPenalty : 0;
    }

    protected internal override void CommitPath( Path path )
    {
      object key = GetGroupKey( Configuration.Graph, path.Edge, true );
      if (key != null && path.Length() > 1 && firstCells.Get( key ) == null)
        firstCells.Put( key, path.GetEntrance( 1 ).Cell );
    }

    protected internal override void Cleanup()
    {
      firstCells.Clear();
      base.Cleanup();
    }
  }
}
