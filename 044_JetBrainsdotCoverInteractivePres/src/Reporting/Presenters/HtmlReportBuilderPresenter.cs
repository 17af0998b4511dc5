/*
 * Exposes HTML export as a report presenter with the format name "HTML" and the extension .html.
 * Unlike the XML and JSON presenters, it cannot pass the builder method directly, because the HTML
 * builder also takes web proxy settings. A private adapter that matches the strategy's delegate
 * shape inserts those settings. The presenter registers itself in the data context under the HTML
 * presenter key.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.Reporting;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  [SnapshotPresentationComponent]
  internal class HtmlReportBuilderPresenter : ReportBuilderPresenterBase, IHtmlReportBuilderPresenter
  {
    private readonly IHtmlReportBuilder myBuilder;
    private readonly DefaultReportBuilderPresenterStrategy myStrategy;
    private readonly ICustomWebProxySettingsProvider myCustomWebProxySettingsProvider;


    public HtmlReportBuilderPresenter([NotNull] IHtmlReportBuilder builder,
                                      [NotNull] DefaultReportBuilderPresenterStrategy strategy,
                                      [NotNull] ICustomWebProxySettingsProvider customWebProxySettingsProvider)
      : base("Html", "HTML", ".html")
    {
      myBuilder = builder ?? throw new ArgumentNullException(nameof(builder));
      myStrategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
      myCustomWebProxySettingsProvider = customWebProxySettingsProvider ?? throw new ArgumentNullException(nameof(customWebProxySettingsProvider));
    }
    
    public override void Build()
    {
      // The method group BuildReport refers to the private adapter below, not to the builder's own
      // method.
      myStrategy.PerformBuild(this, BuildReport);
    }
    
    public override IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules.AddRule("HtmlReportBuilderPresenter", ReportingWorkspaceDataConstants.HtmlReportBuilderPresenter, this);
    }

    /// <summary>
    /// Proxy settings are read on every build, so a change made between exports is picked up by the
    /// next one; the other three arguments come from the strategy unchanged.
    /// </summary>
    private void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId)
    {
      myBuilder.BuildReport(fileName, includeEnvironmentSpecificInfo, myCustomWebProxySettingsProvider.GetSettings(), progressId);
    }
  }
}
