namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The segment groups that a crossing enters and leaves its cell with: the key by which
  /// crossings are ordered.
  /// </summary>
  internal class SegmentGroupPair
  {
    private readonly FixedLocationSegmentGroup enterGroup;
    private readonly FixedLocationSegmentGroup exitGroup;

    internal SegmentGroupPair( FixedLocationSegmentGroup enterGroup, FixedLocationSegmentGroup exitGroup )
    {
      this.enterGroup = enterGroup;
      this.exitGroup = exitGroup;
    }
  }
}
