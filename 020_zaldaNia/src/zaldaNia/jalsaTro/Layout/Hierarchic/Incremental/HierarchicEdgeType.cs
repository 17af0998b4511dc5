namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Specifies the type of an edge in the layered graph.
  /// </summary>
  public enum HierarchicEdgeType : sbyte
  {
    /// <summary>
    /// Values run from 0 to 6 in an sbyte. Normal is 0, so it is the default of an unset value.
    /// </summary>
    Normal = 0,
    SourceGroupNodeConnector = 1,
    TargetGroupNodeConnector = 2,
    GroupNodeInterconnector = 3,
    DirectSameLayerEdge = 4,
    NonDirectSameLayerEdge = 5,
    BorderEdge = 6,
  }
}
