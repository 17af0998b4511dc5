namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  /// Adds the edge label model and its parameter to the label layout.
  /// </summary>
  public interface IEdgeLabelLayout : ILabelLayout
  {
    IEdgeLabelModel LabelModel { get; }

    object ModelParameter { get; }

    /// <summary>The preferred placement of the label along and beside its edge.</summary>
    EdgeLabelPlacement PlacementSettings { get; }
  }
}
