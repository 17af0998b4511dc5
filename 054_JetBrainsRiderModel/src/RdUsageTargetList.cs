namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The targets that a find usages session looks for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdUsageTargetList : FieldlessValue<RdUsageTargetList>
  {
  }
}
