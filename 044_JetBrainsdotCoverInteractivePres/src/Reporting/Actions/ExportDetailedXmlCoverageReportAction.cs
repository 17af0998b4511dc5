/*
 * Adds the Export to Detailed XML menu item to the export group, placed after the NDepend export,
 * so it ends the HTML, JSON, XML, NDepend chain. The base class performs the export with the
 * presenter this action returns.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
  [Action("Export to Detailed XML...", Icon = typeof(ReportingPrivateThemedIcons.XmlReport))]
  internal class ExportDetailedXmlCoverageReportAction : ExportCoverageReportActionBase, IInsertAfter<ExportCoverageReportActionGroup, ExportNDependCoverageReportAction>
  {
    /// <summary>
    /// Only this data constant sets the action apart from its siblings, because it selects which
    /// report builder presenter the base class uses.
    /// </summary>
    protected override IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context)
    {
      return context.GetData(ReportingWorkspaceDataConstants.DetaildXmlReportBuilderPresenter);
    }
  }
}
