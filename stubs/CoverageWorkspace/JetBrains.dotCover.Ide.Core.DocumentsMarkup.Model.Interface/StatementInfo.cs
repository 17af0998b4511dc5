// Stand-in for the coverage tool's statement of a document's markup: its id in the snapshot, its depth among statements
// that overlap (the inner one higher) and the state of its range.
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public sealed class StatementInfo
  {
    public StatementInfo(StatementId statementId, int zIndex, StatementRangeStatus rangeStatus)
    {
      StatementId = statementId;
      ZIndex = zIndex;
      RangeStatus = rangeStatus;
    }

    public StatementId StatementId { get; }

    public int ZIndex { get; }

    public StatementRangeStatus RangeStatus { get; }
  }
}
