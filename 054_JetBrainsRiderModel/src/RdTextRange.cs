namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A text range of a hyperlink highlighting. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdTextRange : FieldlessValue<RdTextRange>
  {
  }
}
