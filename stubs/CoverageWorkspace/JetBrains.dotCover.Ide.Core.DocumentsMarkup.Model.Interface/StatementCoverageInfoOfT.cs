// Stand-in for the coverage tool's statement of a document's markup with its coverage of a known kind.
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public sealed class StatementCoverageInfo<TDetails> : StatementCoverageInfo where TDetails : class, IStatementCoverageDetails
  {
    public StatementCoverageInfo(StatementInfo statementInfo, TDetails coverageDetails) : base(statementInfo, coverageDetails)
    {
      CoverageDetails = coverageDetails;
    }

    public new TDetails CoverageDetails { get; }
  }
}
