// Stand-in for the coverage tool's markup of a document: the statements in it with their coverage.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public interface IDocumentCoverageMarkup
  {
    /// <summary>The statements that overlap the range, each with its range in the document, in the order of their
    /// starts.</summary>
    IEnumerable<Pair<TextRange, StatementCoverageInfo>> GetCoverageOver(TextRange range);

    ISignal<CoverageChangedEventArgs> CoverageChanged { get; }
  }
}
