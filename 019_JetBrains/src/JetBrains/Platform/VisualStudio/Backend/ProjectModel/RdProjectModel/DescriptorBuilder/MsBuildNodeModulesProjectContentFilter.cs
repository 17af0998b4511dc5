/*
 * Adapts NodeModulesProjectContentFilter to the MSBuild descriptor structure modificator
 * interface; the wrapped filter is built once per component from the injected
 * AssemblyExistsService.
 */
using JetBrains.Application.Components;
using JetBrains.Application.Infra;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.MsBuild;
using JetBrains.Util;
using JetBrains.VsIntegration.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  [ProjectsHostComponent(Instantiation.DemandAnyThreadSafe)]
  public class MsBuildNodeModulesProjectContentFilter : IMsBuildDescriptorStructureModificator
  {
    private readonly NodeModulesProjectContentFilter myNodeModulesProjectContentFilter;

    public MsBuildNodeModulesProjectContentFilter(AssemblyExistsService existsService)
    {
      myNodeModulesProjectContentFilter = new NodeModulesProjectContentFilter(existsService);
    }

    /// <summary>
    /// Decides from the physical path alone, through the wrapped filter's node_modules check; the
    /// logical path is not consulted. Because it is an explicit implementation, it is reachable
    /// only through the interface.
    /// </summary>
    bool IMsBuildDescriptorStructureModificator.Filter(VirtualFileSystemPath physicalPath, VirtualFileSystemPath logicalPath)
    {
      return myNodeModulesProjectContentFilter.IsUnderNodeModulesFolderPath(physicalPath);
    }

  }
}
