/*
 * Exposes JSON export as a report presenter: display name "JSON", extension .json and tracking id
 * "Json". It hands the builder's BuildReport directly to the shared strategy and adds a
 * data-context entry under the JSON presenter key. The constructor checks its arguments for null,
 * so a missing dependency fails when the presenter is created rather than at the first export.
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
  internal partial class JsonReportBuilderPresenter : ReportBuilderPresenterBase, IJsonReportBuilderPresenter
  {
    private readonly IJsonReportBuilder myBuilder;
    private readonly DefaultReportBuilderPresenterStrategy myStrategy;

    public JsonReportBuilderPresenter([NotNull] IJsonReportBuilder builder, [NotNull] DefaultReportBuilderPresenterStrategy strategy)
      : base("Json", "JSON", ".json")
    {
      myBuilder = builder ?? throw new System.ArgumentNullException(nameof(builder));
      myStrategy = strategy ?? throw new System.ArgumentNullException(nameof(strategy));
    }

    public override void Build()
    {
      // The strategy runs the dialogs, progress and error handling around this delegate.
      myStrategy.PerformBuild(this, myBuilder.BuildReport);
    }

    public override IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules.AddRule("JsonReportBuilderPresenter", ReportingWorkspaceDataConstants.JsonReportBuilderPresenter, this);
    }
  }
}
