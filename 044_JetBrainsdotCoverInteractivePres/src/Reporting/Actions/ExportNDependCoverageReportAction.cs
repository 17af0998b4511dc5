/*
 * Adds the Export to XML for NDepend menu item, placed after the plain XML export and before the
 * detailed XML export. The base class does the export work with the presenter returned here.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
    [Action("Export to XML for NDepend...", Icon = typeof(ReportingPrivateThemedIcons.XmlReport))]
    public class ExportNDependCoverageReportAction : ExportCoverageReportActionBase, IInsertAfter<ExportCoverageReportActionGroup, ExportXmlCoverageReportAction>
    {
        /// <summary>
        /// Picks the NDepend report builder presenter from the data context for the base class to
        /// use.
        /// </summary>
        protected override IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context)
        {
            return context.GetData(ReportingWorkspaceDataConstants.NDependReportBuilderPresenter);
        }
    }
}
