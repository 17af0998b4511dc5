namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A text with an icon in a refactoring dialog. No file of this part names its fields, so it carries none.
  /// </summary>
  public class TextWithIconModel : FieldlessValue<TextWithIconModel>
  {
  }
}
