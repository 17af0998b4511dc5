namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The version of a document that highlighters and markup were made for. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class DocumentVersion : FieldlessValue<DocumentVersion>
  {
  }
}
