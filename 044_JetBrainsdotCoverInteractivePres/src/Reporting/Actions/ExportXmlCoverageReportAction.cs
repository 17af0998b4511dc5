/*
 * Adds the Export to XML menu item, placed after the JSON export. The NDepend export is positioned
 * relative to this action. The base class does the export work with the presenter returned here.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
  [Action("Export to XML...", Icon = typeof(ReportingPrivateThemedIcons.XmlReport))]
  public class ExportXmlCoverageReportAction : ExportCoverageReportActionBase, IInsertAfter<ExportCoverageReportActionGroup, ExportJsonCoverageReportAction>
  {
    /// <summary>
    /// Picks the XML report builder presenter from the data context for the base class to use.
    /// </summary>
    protected override IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context)
    {
      return context.GetData(ReportingWorkspaceDataConstants.XmlReportBuilderPresenter);
    }
  }
}
