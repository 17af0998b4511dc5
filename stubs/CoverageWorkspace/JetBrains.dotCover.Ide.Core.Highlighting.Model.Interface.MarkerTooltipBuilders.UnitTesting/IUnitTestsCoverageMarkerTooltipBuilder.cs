// Stand-in for the coverage tool's tooltip of a marker of a line covered by unit tests.
using System.Collections.Generic;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.UI.RichText;
namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.UnitTesting
{
  public interface IUnitTestsCoverageMarkerTooltipBuilder
  {
    RichTextBlock BuildTooltip(IReadOnlyList<StatementCoverageInfo<IUnitTestsCoverageDetails>> statementsCoverageInfo);
  }
}
