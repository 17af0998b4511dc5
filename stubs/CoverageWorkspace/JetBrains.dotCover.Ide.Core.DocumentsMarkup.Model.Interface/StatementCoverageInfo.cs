// Stand-in for the coverage tool's statement of a document's markup with its coverage.
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public class StatementCoverageInfo
  {
    public StatementCoverageInfo(StatementInfo statementInfo, IStatementCoverageDetails coverageDetails)
    {
      StatementInfo = statementInfo;
      CoverageDetails = coverageDetails;
    }

    public StatementInfo StatementInfo { get; }

    public IStatementCoverageDetails CoverageDetails { get; }

    /// <summary>The statement with its coverage as the details of that kind; null when they are of another kind.</summary>
    public StatementCoverageInfo<TDetails> TryCastCoverageDetails<TDetails>() where TDetails : class, IStatementCoverageDetails =>
      CoverageDetails is TDetails details ? new StatementCoverageInfo<TDetails>(StatementInfo, details) : null;
  }
}
