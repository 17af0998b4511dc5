// Stand-in for the coverage tool's coverage of a statement from a snapshot of a run (no tests behind it): run or not.
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public sealed class SimpleCoverageDetails : IStatementCoverageDetails
  {
    public SimpleCoverageDetails(bool isCovered)
    {
      IsCovered = isCovered;
    }

    public bool IsCovered { get; }
  }
}
