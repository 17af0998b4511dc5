// Stand-in for the coverage workspace's explorer of a snapshot's environment section.
using System.Collections.Generic;

namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.EnvironmentSectionExplorer
{
  public interface IEnvironmentSectionExplorerModel
  {
    IEnumerable<EnvironmentSectionEntry> GetEntries();
  }
}
