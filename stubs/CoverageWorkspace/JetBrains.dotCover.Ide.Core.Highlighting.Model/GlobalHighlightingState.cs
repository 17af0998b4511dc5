// Stand-in for the coverage tool's state of the highlighting of coverage in the editor: on while the active workspace's
// snapshot is highlighted.
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model
{
  [ShellComponent]
  public sealed class GlobalHighlightingState : IGlobalHighlightingState
  {
    public GlobalHighlightingState(Lifetime lifetime, IActiveWorkspaceTracker activeWorkspaceTracker)
    {
      HighlightingEnabled = new Property<bool>(lifetime, "GlobalHighlightingState.HighlightingEnabled");
      var workspaceLifetimes = new SequentialLifetimes(lifetime);
      var snapshotLifetimes = new SequentialLifetimes(lifetime);
      void OnWorkspace(IWorkspace workspace)
      {
        var workspaceLifetime = workspaceLifetimes.Next();
        HighlightingEnabled.Value = false;
        if (workspace == null)
          return;
        void OnSnapshot(ILightContainer snapshotContainer)
        {
          var snapshotLifetime = snapshotLifetimes.Next();
          var state = snapshotContainer?.TryGetComponent<ISnapshotHighlightingState>();
          HighlightingEnabled.Value = state?.HighlightingEnabled.Value ?? false;
          state?.HighlightingEnabled.Change.Advise(snapshotLifetime, (bool enabled) => HighlightingEnabled.Value = enabled);
        }
        workspace.SnapshotContainer.Change.Advise(workspaceLifetime, (ILightContainer container) => OnSnapshot(container));
        OnSnapshot(workspace.SnapshotContainer.Value);
      }
      activeWorkspaceTracker.ActiveWorkspace.Change.Advise(lifetime, (IWorkspace workspace) => OnWorkspace(workspace));
      OnWorkspace(activeWorkspaceTracker.ActiveWorkspace.Value);
    }

    public IProperty<bool> HighlightingEnabled { get; }
  }
}
