// Stand-in for the IDE integration's wrapper of a hierarchy of Visual Studio as the project model's descriptor of its
// project.
using JetBrains.ProjectModel.Search;
using JetBrains.VsIntegration.Shell.ActionManagement;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.Interop.Shim.VsShell.Shell
{
  public static class VsHierarchyWrapperEx
  {
    public static IProjectSearchDescriptor CreateWrapper(this IVsHierarchy hierarchy, VsLocalizer localizer) =>
      localizer.GetProjectDescriptor(hierarchy);
  }
}
