using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router considers node labels, notes in each final cell the nodes whose labels
  /// overlap it, one entry per label.
  /// </summary>
  public class NodeLabelObstacleFilter : LabelObstacleFilter
  {
    internal static readonly object LabelsKey = "NodeLabelObstacleFilter.LABELS";

    public NodeLabelObstacleFilter() : base( LabelsKey )
    {
    }

    protected override bool Considers( EdgeRouter router )
    {
      return router.ConsiderNodeLabels;
    }

    protected override void GatherLabels( LayoutGraph graph )
    {
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
      {
        foreach (INodeLabelLayout label in graph.GetNodeLabelLayouts( nc.Node ))
          AddLabel( label.Box, nc.Node );
      }
    }
  }
}
