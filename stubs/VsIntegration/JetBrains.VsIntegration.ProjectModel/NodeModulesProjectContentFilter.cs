// Stand-in for the IDE integration's filter of the content of node modules: a path in or below a node_modules folder.
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Infra;
using JetBrains.Util;

namespace JetBrains.VsIntegration.ProjectModel
{
  public class NodeModulesProjectContentFilter
  {
    /// <summary>The service (that tells whether assemblies exist) is for reading only.</summary>
    public NodeModulesProjectContentFilter(AssemblyExistsService existsService)
    {
    }

    public bool IsUnderNodeModulesFolderPath(VirtualFileSystemPath path) =>
      path.FullPath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
        .Any(part => part.Equals("node_modules", StringComparison.OrdinalIgnoreCase));
  }
}
