/*
 * Adds the Export to HTML menu item as the first entry in the export group. The other export
 * actions are placed one after another, starting from this one. The base class performs the export
 * with the returned presenter.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
  [Action("Export to HTML...", Icon = typeof(ReportingPrivateThemedIcons.HtmlReport))]
  public class ExportHtmlCoverageReportAction : ExportCoverageReportActionBase, IInsertFirst<ExportCoverageReportActionGroup>
  {
    /// <summary>
    /// Picks the HTML report builder presenter from the data context for the base class to use.
    /// </summary>
    protected override IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context)
    {
      return context.GetData(ReportingWorkspaceDataConstants.HtmlReportBuilderPresenter);
    }
  }
}
