// Stand-in for the coverage tool's launcher of the host process of an external workspace.
using JetBrains.Lifetimes;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Core.Workspaces.Model.External
{
  public interface IWorkspaceHostLauncher
  {
    /// <summary>Starts a host that lives as long as the lifetime, and gives how long it took (ms), its services' base
    /// address and its id.</summary>
    void LaunchWorkspaceHost(Lifetime lifetime, bool debugModeEnabled, int initializationTimeout, out int initializationPeriod,
      out string workspaceHostServicesBaseAddress, out WorkspaceId workspaceId);
  }
}
