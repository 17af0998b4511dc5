namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The advanced items of completion. No file of this part names its fields, so it carries none.
  /// </summary>
  public class CompletionList : FieldlessValue<CompletionList>
  {
  }
}
