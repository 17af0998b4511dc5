/*
 * Resolves a workspace, flips highlighting on its current snapshot, and saves the new value as the
 * global default. The workspace is the one whose WorkspaceId component equals the given id, or the
 * tracker's active workspace when the id is null. CanToggleHighlighting and ToggleHighlighting
 * repeat the same lookup, so the action's enabled state matches what Execute acts on.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Actions
{
  [ShellComponent]
  internal class ToggleHighlightingRoutine
  {
    private readonly IWorkspacesRegistry myWorkspacesRegistry;
    private readonly IActiveWorkspaceTracker myActiveWorkspaceTracker;
    private readonly IGlobalSettingsProvider myGlobalSettingsProvider;

    public ToggleHighlightingRoutine([NotNull] IWorkspacesRegistry workspacesRegistry, [NotNull] IActiveWorkspaceTracker activeWorkspaceTracker, [NotNull] IGlobalSettingsProvider globalSettingsProvider)
    {
      this.myWorkspacesRegistry = workspacesRegistry ?? throw new ArgumentNullException(nameof(workspacesRegistry));
      this.myActiveWorkspaceTracker = activeWorkspaceTracker ?? throw new ArgumentNullException(nameof(activeWorkspaceTracker));
      this.myGlobalSettingsProvider = globalSettingsProvider ?? throw new ArgumentNullException(nameof(globalSettingsProvider));
    }

    public bool CanToggleHighlighting([CanBeNull] WorkspaceId focusedWorkspaceId)
    {
      // This checks only that a workspace is found. A workspace without a snapshot container still
      // reports true, and ToggleHighlighting then does nothing.
      return (focusedWorkspaceId != null ? this.myWorkspacesRegistry.Workspaces.FirstOrDefault<IWorkspace>(w => w.GetComponent<WorkspaceId>() == focusedWorkspaceId) : this.myActiveWorkspaceTracker.ActiveWorkspace.Value) != null;
    }

    public void ToggleHighlighting([CanBeNull] WorkspaceId focusedWorkspaceId)
    {
      var workspace = focusedWorkspaceId != null ? this.myWorkspacesRegistry.Workspaces.FirstOrDefault<IWorkspace>(w => w.GetComponent<WorkspaceId>() == focusedWorkspaceId) : this.myActiveWorkspaceTracker.ActiveWorkspace.Value;
      var snapshotContainer = workspace?.SnapshotContainer.Value;
      // If there is no workspace, or the workspace has no loaded snapshot, both the state and the
      // settings stay untouched.
      if (snapshotContainer == null)
        return;
      var highlightingState = snapshotContainer.GetComponent<ISnapshotHighlightingState>();
      highlightingState.HighlightingEnabled.Value = !highlightingState.HighlightingEnabled.Value;
      // Storing the value just flipped (for example true after a false state) makes the global
      // default follow the last choice; the workspace view presenter writes the same setting.
      this.myGlobalSettingsProvider.SetValue<HighlightingSettings, bool>(s => s.HighlightingEnabledByDefault, highlightingState.HighlightingEnabled.Value);
    }
  }
}
