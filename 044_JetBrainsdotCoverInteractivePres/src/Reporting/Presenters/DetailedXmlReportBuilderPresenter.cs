/*
 * Exposes the detailed XML export as a report presenter with the display name "Detailed XML" and
 * the extension .xml. It passes the builder's BuildReport straight to the shared strategy as the
 * build delegate and registers itself in the data context under its own typed key.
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
  internal partial class DetailedXmlReportBuilderPresenter : ReportBuilderPresenterBase, IDetailedXmlReportBuilderPresenter
  {
    private readonly IDetailedXmlReportBuilder myBuilder;
    private readonly DefaultReportBuilderPresenterStrategy myStrategy;

    public DetailedXmlReportBuilderPresenter([NotNull] IDetailedXmlReportBuilder builder, [NotNull] DefaultReportBuilderPresenterStrategy strategy)
      : base("DetailedXml", "Detailed XML", ".xml")
    {
      myBuilder = builder;
      myStrategy = strategy;
    }

    public override void Build()
    {
      // All user interaction happens in the strategy; the builder method receives the chosen path,
      // the flag and the progress id unchanged.
      myStrategy.PerformBuild(this, myBuilder.BuildReport);
    }

    public override IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules.AddRule("DetailedXmlReportBuilderPresenter", ReportingWorkspaceDataConstants.DetaildXmlReportBuilderPresenter, this);
    }
  }
}
