using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the node label and edge label crossing penalties for each label (of another edge)
  /// that overlaps the cell a route enters; the label filters note them where the router
  /// considers labels.
  /// </summary>
  public class LabelCrossingPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      PenaltySettings penalties = Context.CurrentEdgeLayoutDescriptor.PenaltySettings;
      double costs = 0;
      IList nodeLabels = enteredCell.GetData( NodeLabelObstacleFilter.LabelsKey ) as IList;
      if (nodeLabels != null)
        costs += nodeLabels.Count * penalties.NodeLabelCrossingPenalty;
      IList edgeLabels = enteredCell.GetData( EdgeLabelObstacleFilter.LabelsKey ) as IList;
      if (edgeLabels != null)
      {
        IIterator it = edgeLabels.GetIterator();
        while (it.HasNext)
        {
          if (it.Next() != Context.CurrentEdge)
            costs += penalties.EdgeLabelCrossingPenalty;
        }
      }
      return costs;
    }
  }
}
