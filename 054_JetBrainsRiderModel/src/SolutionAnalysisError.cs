namespace JetBrains.Rider.Model
{
  /// <summary>
  /// An error that solution-wide analysis found. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SolutionAnalysisError : FieldlessValue<SolutionAnalysisError>
  {
  }
}
