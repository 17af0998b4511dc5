namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The distances of an <see cref="EdgeRouter"/> as its callers set them in one place: the edge to
  /// edge distance is the minimal edge to edge distance of the router's default edge layout
  /// descriptor, the edge to node distance the router's minimal node to edge distance. The other
  /// settings are kept only: this router has no bridges, one-bend segments, segment labeling or
  /// dimension-free scope that they would switch.
  /// </summary>
  public class PolylineEdgeRouterData
  {
    private readonly EdgeRouter router;
    private readonly SegmentLabelingData segmentLabelingData = new SegmentLabelingData();

    internal PolylineEdgeRouterData( EdgeRouter router )
    {
      this.router = router;
    }

    public virtual SegmentLabelingData SegmentLabelingData
    {
      get { return segmentLabelingData; }
    }

    public virtual double EdgeToEdgeDistance
    {
      get { return router.DefaultEdgeLayoutDescriptor.MinimalEdgeToEdgeDistance; }
      set { router.DefaultEdgeLayoutDescriptor.MinimalEdgeToEdgeDistance = value; }
    }

    public virtual double EdgeToNodeDistance
    {
      get { return router.MinimalNodeToEdgeDistance; }
      set { router.MinimalNodeToEdgeDistance = value; }
    }

    public virtual double MinimumBridgeDistance { get; set; }

    public virtual double OneBendPerHorizontalSegmentNodeDistance { get; set; }

    public virtual DimensionFreeScopeStyle DimensionFreeScopeStyle { get; set; }
  }
}
