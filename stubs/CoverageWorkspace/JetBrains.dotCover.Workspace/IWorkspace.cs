// Stand-in for the coverage workspace seen from the client: its container and that of the snapshot it holds.
using JetBrains.DataFlow;
using JetBrains.dotCover.Shared.LightContainer;

namespace JetBrains.dotCover.Workspace
{
  public interface IWorkspace
  {
    ILightContainer WorkspaceContainer { get; }

    /// <summary>The container of the snapshot open in the workspace; null while none is.</summary>
    IProperty<ILightContainer> SnapshotContainer { get; }

    T GetComponent<T>() where T : class;

    /// <summary>The workspace's lifetime, whose end waits for the work running within it.</summary>
    JetBrains.Util.Threading.SynchronizedLifetime SynchronizedLifetime { get; }
  }
}
