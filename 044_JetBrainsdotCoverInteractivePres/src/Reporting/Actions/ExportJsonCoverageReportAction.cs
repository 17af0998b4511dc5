/*
 * Adds the Export to JSON menu item, placed directly after the HTML export in the export group.
 * The base class does the export work with the presenter returned here.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
  [Action("Export to JSON...", Icon = typeof (ReportingPrivateThemedIcons.JsonReport))]
  public class ExportJsonCoverageReportAction : ExportCoverageReportActionBase, IInsertAfter<ExportCoverageReportActionGroup, ExportHtmlCoverageReportAction>
  {
    /// <summary>
    /// Picks the JSON report builder presenter from the data context for the base class to use.
    /// </summary>
    protected override IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context)
    {
      return context.GetData(ReportingWorkspaceDataConstants.JsonReportBuilderPresenter);
    }
  }
}
