/*
 * Exposes the NDepend-oriented XML export as a report presenter, shown as "XML for NDepend" with
 * the extension .xml and the tracking id "NDependXml". The builder's BuildReport goes straight to
 * the shared strategy, which supplies the path, flag and progress id. The presenter publishes
 * itself in the data context under the NDepend key. The constructor rejects null dependencies.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Reporting;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  [SnapshotPresentationComponent]
  internal partial class NDependReportBuilderPresenter : ReportBuilderPresenterBase, INDependReportBuilderPresenter
  {
    private readonly INDependReportBuilder myBuilder;
    private readonly DefaultReportBuilderPresenterStrategy myStrategy;

    public NDependReportBuilderPresenter([NotNull] INDependReportBuilder builder, [NotNull] DefaultReportBuilderPresenterStrategy strategy)
      : base("NDependXml", "XML for NDepend", ".xml")
    {
      myBuilder = builder ?? throw new System.ArgumentNullException(nameof(builder));
      myStrategy = strategy ?? throw new System.ArgumentNullException(nameof(strategy));
    }
    
    public override void Build()
    {
      // Because this format shares .xml with two other presenters, the save dialog tells them
      // apart only by its title and filter text, not by extension.
      myStrategy.PerformBuild(this, myBuilder.BuildReport);
    }

    public override IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules.AddRule("NDependReportBuilderPresenter", ReportingWorkspaceDataConstants.NDependReportBuilderPresenter, this);
    }
  }
}
