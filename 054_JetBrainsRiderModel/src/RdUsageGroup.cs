namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A group that a usage of find usages falls in. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdUsageGroup : FieldlessValue<RdUsageGroup>
  {
  }
}
