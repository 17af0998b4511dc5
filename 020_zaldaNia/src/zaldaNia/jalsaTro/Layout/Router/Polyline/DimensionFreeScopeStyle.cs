namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The nodes a dimension-free scope takes in, kept only (see <see cref="PolylineEdgeRouterData"/>).
  /// </summary>
  public enum DimensionFreeScopeStyle
  {
    AllNodes
  }
}
