/*
 * Makes the workspace picked in the coverage results tool window the active workspace. Each time
 * the tool window manager's active workspace id turns non-null, the registry's workspaces are
 * watched, and the one whose WorkspaceId component matches is assigned to ActiveWorkspace.
 */
#nullable enable
using JetBrains.Application;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.CoverageResultsBrowser
{
  [ShellComponent]
  class CoverageResultsBrowserActiveWorkspaceTracker : PrioritizedActiveWorkspaceTrackerBase
  {
    public CoverageResultsBrowserActiveWorkspaceTracker(
      Lifetime lifetime,
      IActiveWorkspaceTracker activeWorkspaceTracker,
      IWorkspacesRegistry workspacesRegistry,
      IWorkspaceToolWindowManager workspaceToolWindowManager)
      : base(lifetime, activeWorkspaceTracker)
    {
      workspaceToolWindowManager.ActiveWorkspaceId.ForEachValue_NotNull(lifetime, 
        (activityLifetime, workspaceId) =>
          workspacesRegistry
            .Workspaces.View(activityLifetime, (activeWorkspaceLifetime, workspace) =>
            {
              var workspaceIdComponent = workspace.GetComponent<WorkspaceId>();
              if (workspaceIdComponent != workspaceId)
                return;
    
              ActiveWorkspace.Value = workspace;
              
              // When the matched workspace's view lifetime ends, ActiveWorkspace is reset to null
              // so it never points at a stale workspace.
              activeWorkspaceLifetime.AddAction(() =>
                ActiveWorkspace.Value = null);
            }));
    }

    /// <summary>
    /// This priority is reported to the prioritized base tracker, which ranks it against other
    /// trackers.
    /// </summary>
    public override int Priority => 1;
  }
}
