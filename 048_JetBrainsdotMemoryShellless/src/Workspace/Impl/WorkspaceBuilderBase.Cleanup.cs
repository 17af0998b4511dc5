using System.Linq;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  public abstract partial class WorkspaceBuilderBase
  {
    /// <summary>
    /// Removes the folders of snapshots that were added but never committed, so they are not packed.
    /// </summary>
    protected virtual void Sweep ()
    {
      lock (Mutex)
      {
        foreach (var snapshot in Snapshots.Values.Where (snapshot => snapshot.IsDirty))
          Logger.CatchSilent ((WorkspaceRootFolder / (string) snapshot.Folder).Delete);
      }
    }

    /// <summary>
    /// Removes the temporary folder with all it holds.
    /// </summary>
    private void Cleanup ()
    {
      Logger.CatchSilent (WorkspaceRootFolder.Delete);
    }
  }
}
