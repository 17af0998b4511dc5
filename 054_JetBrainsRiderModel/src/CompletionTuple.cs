namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The completion session that the last focused text control holds. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class CompletionTuple : FieldlessValue<CompletionTuple>
  {
  }
}
