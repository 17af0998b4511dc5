/*
 * Assigns the snapshot-management presenter's error and yes/no dialog delegates so that each shows
 * a message box with the presenter's message and an empty second argument.
 */
using System;
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Views
{
  [SnapshotPresentationComponent(SupportsRemoteWorkspaces = false)]
  internal class SolutionCoverageSnapshotManagerFeatureView : IFeatureView
  {
    public SolutionCoverageSnapshotManagerFeatureView([NotNull] ISolutionCoverageSnapshotManagementFeaturePresenter presenter)
    {
      // A null presenter throws before any delegate is assigned.
      if (presenter == null)
        throw new ArgumentNullException(nameof(presenter));

      presenter.ShowErrorDialog = message => MessageBox.ShowError(message, "");
      // The lambda returns whatever MessageBox.ShowYesNo returns, so the presenter receives the
      // user's answer.
      presenter.ShowYesNoDialog = message => MessageBox.ShowYesNo(message, "");
    }
  }
}
