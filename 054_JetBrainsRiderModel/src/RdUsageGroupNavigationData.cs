namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Where a group of usages navigates to. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdUsageGroupNavigationData : FieldlessValue<RdUsageGroupNavigationData>
  {
  }
}
