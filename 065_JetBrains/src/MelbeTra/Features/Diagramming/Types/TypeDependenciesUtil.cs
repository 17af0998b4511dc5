/*
 * Static helpers for the type dependency diagram: resolving a node's tag to a project item,
 * mapping a weight to a width in steps, excluding type parameters and dropping duplicate type
 * elements.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Produce.Actions.ToGenerate;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Web;
using JetBrains.Util.Logging;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Model;
using INode = zaldaNia.jalsaTro.UI.Model.INode;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public static class TypeDependenciesUtil
  {
    /// <summary>
    /// Returns the project file behind a type node's source file, or the folder of a folder-group
    /// node; null when a type node has no source file and for any other tag.
    /// </summary>
    internal static IProjectItem GetProjectItemFromNode(INode node)
    {
      if (node.Tag is ITypeElementNode typeElementNode)
      {
        var psiSourceFile =
          typeElementNode.GetPsiSourceFile();
        if (psiSourceFile == null) return null;
        var projectFile = psiSourceFile.ToProjectFile();
        return projectFile;
      }
      else if (node.Tag is ProjectFolderGroupNode projectFolderElementNode)
      {
        return projectFolderElementNode.ProjectFolder;
      }

      return null;
    }

    /// <summary>
    /// Steps: below 2 gives 2, 2 to 9 gives 5, 10 to 39 gives 8, 40 to 99 gives 10, 100 and up
    /// gives 13; e.g. weight 25 gives 8, and negative weights fall in the first step.
    /// </summary>
    internal static int GetWidthByWeight(int weight)
    {
      if (weight < 2) return 2;
      if (weight >= 2 && weight < 10) return 5;
      if (weight >= 10 && weight < 40) return 8;
      if (weight >= 40 && weight < 100) return 10;
      if (weight >= 100) return 13;

      return 2;
    }

    /// <summary>
    /// Rejects only type parameters; every other type element passes.
    /// </summary>
    internal static bool FilterTypeElement(ITypeElement element)
    {
      switch (element)
      {
        case ITypeParameter _:
          return false;
      }

      return true;
    }


    /// <summary>
    /// Only removes duplicates as judged by TypeElementComparer, keeping each first occurrence in
    /// input order.
    /// </summary>
    internal static List<ITypeElement> FilterElements(this IEnumerable<ITypeElement> newTypeElements)
    {
      return newTypeElements.Distinct(DeclaredElementEqualityComparer.TypeElementComparer).ToList();
    }
  }
}
