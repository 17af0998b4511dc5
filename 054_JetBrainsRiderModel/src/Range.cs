namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A text range of the parameter info context. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Range : FieldlessValue<Range>
  {
  }
}
