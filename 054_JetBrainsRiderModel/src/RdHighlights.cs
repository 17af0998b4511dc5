namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The highlights of the usages that find usages found. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdHighlights : FieldlessValue<RdHighlights>
  {
  }
}
