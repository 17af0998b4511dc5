namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// The snapping context that stands in for a missing or disabled one: it is disabled and cannot
  /// be enabled or changed, so it snaps nothing.
  /// </summary>
  internal sealed class VoidSnapHandler : SnapContext
  {
    public VoidSnapHandler()
    {
      enabled = false;
    }

    internal override bool CanModify()
    {
      return false;
    }
  }
}
