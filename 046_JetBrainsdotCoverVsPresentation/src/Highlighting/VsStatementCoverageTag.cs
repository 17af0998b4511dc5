/*
 * Editor tag carrying one statement's coverage info; the tagger creates it for each coverage range
 * it reports.
 */
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
    public class VsStatementCoverageTag : ITag
    {
        public StatementCoverageInfo StatementCoverageInfo { get; private set; }

        public VsStatementCoverageTag(StatementCoverageInfo statementCoverageInfo)
        {
            StatementCoverageInfo = statementCoverageInfo;
        }
    }
}
