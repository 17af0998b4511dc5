/*
 * Gives false for a null interop, because the null-conditional yields null and null > 0 is false.
 * Otherwise it is true when at least one element is selected.
 */
using JetBrains.ProjectModel;
using JetBrains.Annotations;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  public static class SelectedHierarchyInteropEx
  {
    public static bool AnySelectedHierarchyItem([CanBeNull] this ISelectedHierarchyInterop interop)
    {
      return interop?.SelectedProjectModelElements.Value.Length > 0;
    }
  }
}
