/*
 * Exposes plain XML export as a report presenter with the tracking id "Xml", the display name
 * "XML" and the extension .xml. Build passes the builder's BuildReport unchanged to the shared
 * strategy, which owns the dialogs, progress and error reporting. GetDataRules publishes the
 * presenter under the XML key. The constructor checks its arguments for null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Reporting;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  [SnapshotPresentationComponent]
  internal partial class XmlReportBuilderPresenter : ReportBuilderPresenterBase, IXmlReportBuilderPresenter
  {
    private readonly IXmlReportBuilder myBuilder;
    private readonly DefaultReportBuilderPresenterStrategy myStrategy;

    public XmlReportBuilderPresenter([NotNull] IXmlReportBuilder builder, [NotNull] DefaultReportBuilderPresenterStrategy strategy)
      : base("Xml", "XML", ".xml")
    {
      myBuilder = builder ?? throw new System.ArgumentNullException(nameof(builder));
      myStrategy = strategy ?? throw new System.ArgumentNullException(nameof(strategy));
    }
    
    public override void Build()
    {
      myStrategy.PerformBuild(this, myBuilder.BuildReport);
    }

    public override IEnumerable<IDataRule> GetDataRules()
    {
      // The key is typed as IXmlReportBuilderPresenter, so a lookup by this key gets this instance
      // through that interface.
      return DataRules.AddRule("XmlReportBuilderPresenter", ReportingWorkspaceDataConstants.XmlReportBuilderPresenter, this);
    }
  }
}
