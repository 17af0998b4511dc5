/*
 * Wraps a snapshot's main control so that the remote coverage server address is shown above it.
 * The label is built only when the workspace context supplies a remote server facade; otherwise
 * wrapping returns the control unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.WorkspaceView.Views
{
  [SnapshotPresentationComponent(SupportsLocalWorkspaces = false)]
  internal class RemoteCoverageFeatureView : IMainControlWrappingFeatureView
  {
    private readonly Lifetime myLifetime;
    private readonly NotificationLabel myRemoteServerLabel;

    public RemoteCoverageFeatureView(Lifetime lifetime, IWorkspaceContext workspaceContext)
    {
      myLifetime = lifetime;

      IRemoteCoverageServerFacade remoteCoverageServerFacade;
      // Without a facade the constructor stops here and leaves the label null, which
      // WrapMainControl checks for.
      if (!workspaceContext.TryGetValue(out remoteCoverageServerFacade))
        return;

      myRemoteServerLabel = new NotificationLabel
      {
        NotificationType = NotificationType.Info,
        Margin = new Thickness(2, 2, 0, 4),
        Message = string.Format("Remote coverage server: {0}", remoteCoverageServerFacade.ServerAddress),
      };

      // The label docks at the top of the DockPanel. The wrapped control, added last, fills the
      // remaining space under DockPanel's default last-child fill.
      myRemoteServerLabel.Dock(Dock.Top);
    }

    public UIElement WrapMainControl(UIElement control)
    {
      if (myRemoteServerLabel == null)
        return control;

      var controlWithActiveSessionLabel = new DockPanel();
      // When the lifetime ends, the panel's children are cleared so the label and the wrapped
      // control are detached from it.
      myLifetime.AddAction(() => controlWithActiveSessionLabel.Children.Clear());
      controlWithActiveSessionLabel.Children.Add(myRemoteServerLabel);
      controlWithActiveSessionLabel.Children.Add(control);
      return controlWithActiveSessionLabel;
    }

    public int MainControlWrappingPriority => 10000;
  }
}
