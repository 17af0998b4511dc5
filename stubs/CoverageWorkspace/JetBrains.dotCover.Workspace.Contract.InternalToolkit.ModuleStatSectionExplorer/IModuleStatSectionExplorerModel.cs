// Stand-in for the coverage workspace's explorer of a snapshot's section of the modules loaded while coverage ran.
using System.Collections.Generic;

namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.ModuleStatSectionExplorer
{
  public interface IModuleStatSectionExplorerModel
  {
    bool IsModuleStatSectionAvailable();

    IEnumerable<ModuleLoadInfo> GetModulesLoadInfo();

    string GetSnapshotPath();
  }
}
