namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The costs of labeling edge segments, kept only (see <see cref="PolylineEdgeRouterData"/>).
  /// </summary>
  public class SegmentLabelingData
  {
    public virtual double Cost { get; set; }

    public virtual double SpecialCost { get; set; }
  }
}
