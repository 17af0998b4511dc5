// Stand-in for the IDE integration's localizer of Visual Studio's hierarchies in the project model: a project's
// hierarchy is found by its project id.
using System;
using JetBrains.Application;
using JetBrains.ProjectModel.Search;
using JetBrains.VsIntegration.Interop.Declarations.VsShell;
using JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.Shell.ActionManagement
{
  [ShellComponent]
  public class VsLocalizer
  {
    /// <summary>The descriptor that finds the project of the hierarchy.</summary>
    public IProjectSearchDescriptor GetProjectDescriptor(IVsHierarchy hierarchy) =>
      new ProjectSearchDescriptor(new VsHierarchyItem(hierarchy, VsHierarchyItem.Root).GetGuidPropertySafe(VSHPROPID.ProjectIDGuid));
  }
}
