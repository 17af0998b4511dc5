namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The language that a code style setting is for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdLanguage : FieldlessValue<RdLanguage>
  {
  }
}
