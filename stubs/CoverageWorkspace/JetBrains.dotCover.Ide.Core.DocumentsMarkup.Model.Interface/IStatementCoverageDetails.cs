// Stand-in for the coverage tool's coverage of one statement of a document, as its markup shows it.
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public interface IStatementCoverageDetails
  {
    bool IsCovered { get; }
  }
}
