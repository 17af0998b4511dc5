/*
 * Static helpers for type dependency diagrams: mapping a folding-graph node to the project item
 * behind it, turning a dependency weight into an edge width, and filtering type elements before
 * they become nodes.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public static class TypeDependenciesUtil
  {
    internal static IProjectItem GetProjectItemFromNode(INode node)
    {
      // Both branches read the node's tag; a tag of any other kind gives no project item.
      var typeElementNode = node.Tag as ITypeElementNode;
      if (typeElementNode != null)
      {
        var sourceFile = typeElementNode.GetPsiSourceFile();
        if (sourceFile == null)
          return null;
        return sourceFile.ToProjectFile();
      }

      var folderNode = node.Tag as ProjectFolderGroupNode;
      if (folderNode != null)
        return folderNode.ProjectFolder;

      return null;
    }

    internal static int GetWidthByWeight(int weight)
    {
      // Weight bands map to widths: below 2 gives 2, 2 to 9 gives 5, 10 to 39 gives 8, 40 to 99
      // gives 10, and 100 or more gives 13; for example weight 25 yields 8.
      if (weight < 2)
        return 2;
      if (weight >= 2 && weight < 10)
        return 5;
      if (weight >= 10 && weight < 40)
        return 8;
      if (weight >= 40 && weight < 100)
        return 10;

      if (weight >= 100)
        return 13;
      return 2;
    }

    internal static bool FilterTypeElement(ITypeElement element)
    {
      // Type parameters are left out; every other type element passes.
      if (element is ITypeParameter)
        return false;
      
      return true;
    }

    internal static List<ITypeElement> FilterElements(this IEnumerable<ITypeElement> newTypeElements)
    {
      // Duplicates under the type-element comparer are dropped, keeping the first occurrence in
      // input order; empty input gives an empty list.
      return newTypeElements.Distinct(DeclaredElementEqualityComparer.TypeElementComparer).ToList();
    }
  }
}
