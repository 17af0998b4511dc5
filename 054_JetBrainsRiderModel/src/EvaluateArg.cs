namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request of an evaluation in a debugger execution context. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class EvaluateArg : FieldlessValue<EvaluateArg>
  {
  }
}
