/*
 * Supplies the workspace host's debug-mode flag from a general setting held by the global settings
 * provider, and is registered as a shell component that hides FakeWorkspaceHostOptionsProvider.
 */
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.dotCover.Core.Workspaces.Model.Interface.External.Satellite;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.Workspaces.Model.External.Satellite
{
  [ShellComponent]
  internal class WorkspaceHostOptionsProvider : IWorkspaceHostOptionsProvider, IHideImplementation<FakeWorkspaceHostOptionsProvider>
  {
    private readonly IGlobalSettingsProvider myGlobalSettingsProvider;

    public WorkspaceHostOptionsProvider(IGlobalSettingsProvider globalSettingsProvider)
    {
      myGlobalSettingsProvider = globalSettingsProvider;
    }

    /// <summary>
    /// The setting is read on each access rather than cached, so a changed value shows up on the
    /// next read.
    /// </summary>
    public bool DebugModeEnabled =>
      myGlobalSettingsProvider.GetValue<GeneralSettingsKey, bool>(key => key.EnableWorkspaceHostDebugInternal);
  }
}
