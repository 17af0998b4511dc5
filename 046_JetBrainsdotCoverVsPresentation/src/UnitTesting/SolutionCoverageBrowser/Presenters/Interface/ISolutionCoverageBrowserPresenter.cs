/*
 * Presenter for the solution coverage browser. It offers an observable workspace presentation, a
 * notification list that raises change events, and a signal requesting that the browser be
 * activated.
 */
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface
{
  public interface ISolutionCoverageBrowserPresenter
  {
    [NotNull]
    IProperty<IWorkspacePresentation> WorkspacePresentation { get; }

    [NotNull]
    IListEvents<Notification> Notifications { get; }

    [NotNull]
    ISimpleSignal ActivationRequested { get; }
  }
}
