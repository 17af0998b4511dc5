using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router considers edge labels, notes in each final cell the edges whose labels
  /// overlap it, one entry per label.
  /// </summary>
  public class EdgeLabelObstacleFilter : LabelObstacleFilter
  {
    internal static readonly object LabelsKey = "EdgeLabelObstacleFilter.LABELS";

    public EdgeLabelObstacleFilter() : base( LabelsKey )
    {
    }

    protected override bool Considers( EdgeRouter router )
    {
      return router.ConsiderEdgeLabels;
    }

    protected override void GatherLabels( LayoutGraph graph )
    {
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        foreach (IEdgeLabelLayout label in graph.GetEdgeLabelLayouts( ec.Edge ))
          AddLabel( label.Box, ec.Edge );
      }
    }
  }
}
