namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The segment information of a crossing (<see cref="PolylineEdgeRoute"/>) as it stands in the
  /// graph of its cell: made again whenever the crossing's route is modified.
  /// </summary>
  internal class PolylineRouteInfo
  {
    private readonly PolylineEdgeRoute crossing;

    internal PolylineRouteInfo( PolylineEdgeRoute crossing )
    {
      this.crossing = crossing;
    }
  }
}
