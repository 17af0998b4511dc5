namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The file templates found. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdGeTemplatesResult : FieldlessValue<RdGeTemplatesResult>
  {
  }
}
