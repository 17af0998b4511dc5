namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Solution-wide analysis: a submodel of the solution model (member "solutionAnalysisModel"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class SolutionAnalysisModel : FieldlessModel<SolutionAnalysisModel>
  {
  }
}
