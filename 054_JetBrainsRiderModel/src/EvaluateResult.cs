namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of an evaluation in a debugger execution context. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class EvaluateResult : FieldlessValue<EvaluateResult>
  {
  }
}
