// Stand-in for the IDE integration's helpers of Visual Studio's hierarchies: a hierarchy's root item and a project's
// references folder (its visible child that is one; none when it has none).
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy
{
  public static class VsHierarchyEx
  {
    public static VsHierarchyItem GetRootItem(IVsHierarchy hierarchy) => new VsHierarchyItem(hierarchy, VsHierarchyItem.Root);

    public static VsHierarchyItem TryFindReferenceFolderItem(VsHierarchyItem root) =>
      root.VisibleChildren().FirstOrDefault(child => child.IsReferenceFolderItem());
  }
}
