namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of a text control, which editor models and data keys carry. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class TextControlId : FieldlessValue<TextControlId>
  {
  }
}
