namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A click on a gutter mark that asks to run something. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdGutterExecutionRequest : FieldlessValue<RdGutterExecutionRequest>
  {
  }
}
