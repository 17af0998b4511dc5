/*
 * Keeps, per bundle id, the set of cells that the bundle's committed paths pass through, and
 * prices each step of a later route against that set. CommitPath fills the set after each path is
 * found, so the first routed edge of a bundle pays nothing. The sets are cleared in BeforeRouting
 * and Cleanup.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Keeps the edges of one bundle (<see cref="EdgeRouter.EdgeBundleIdDpKey"/>) together: charges the
  /// invalid edge grouping penalty where a route leaves the cells that the bundle's routes found so
  /// far pass through.
  /// </summary>
  public class EdgeGroupPolicy : PathSearchPolicy
  {
    /// <summary>
    /// Bundle id to the NodeSet of cells its committed paths pass through.
    /// </summary>
    private readonly HashMapping bundleCells = new HashMapping();

    protected internal override void BeforeRouting( EdgeRoutingContext context )
    {
      base.BeforeRouting( context );
      bundleCells.Clear();
    }

    private object GetBundleId( Edge edge )
    {
      IDataAccessor dp = Configuration.Graph.GetDataProvider( EdgeRouter.EdgeBundleIdDpKey );
      return dp != null ? dp.Get( edge ) : null;
    }

    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      object id = GetBundleId( Context.CurrentEdge );
      NodeSet cells = id != null ? (NodeSet) bundleCells.Get( id ) : null;
      // Only a step from a bundle cell to a cell outside the set costs. Stepping in from outside,
      // or between two bundle cells, is free, as is any step with no id or no set yet.
      if (cells == null || !cells.Contains( currentEntrance.Cell ) || cells.Contains( enteredCell ))
        return 0;
      return Context.CurrentEdgeLayoutDescriptor.PenaltySettings.InvalidEdgeGroupingPenalty;
    }

    protected internal override void CommitPath( Path path )
    {
      object id = GetBundleId( path.Edge );
      if (id == null)
        return;
      NodeSet cells = (NodeSet) bundleCells.Get( id );
      if (cells == null)
      {
        cells = new NodeSet();
        bundleCells.Put( id, cells );
      }
      // Every entrance cell of the path joins the bundle's set, so later routes of the bundle may
      // use it freely.
      for (int i = 0; i < path.Length(); i++)
        cells.Add( path.GetEntrance( i ).Cell );
    }

    protected internal override void Cleanup()
    {
      bundleCells.Clear();
      base.Cleanup();
    }
  }
}
