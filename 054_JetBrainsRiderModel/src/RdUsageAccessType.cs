namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The access type (read, write) of a usage that find usages shows. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class RdUsageAccessType : FieldlessValue<RdUsageAccessType>
  {
  }
}
