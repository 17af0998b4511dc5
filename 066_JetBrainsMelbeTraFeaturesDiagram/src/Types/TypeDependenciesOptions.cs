using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// <summary>
  /// The options of a type dependencies diagram being opened: the kinds of dependencies it shows (null for the
  /// descriptor's default filter) and which groups start collapsed.
  /// </summary>
  public class TypeDependenciesOptions
  {
    /// <summary>A group holding more elements than this is a big folder, collapsed on the first layout.</summary>
    public const int BigFolderElementsCount = 10;

    public TypeDependenciesOptions(ICollection<TypeElementDependencyType> dependencyTypes,
      Func<IDiagramGroupNode, IDiagramGraph, bool> collapseBigFolders)
    {
      Filter = dependencyTypes;
      ShouldCollapseFunc = collapseBigFolders;
    }

    public ICollection<TypeElementDependencyType> Filter { get; }

    public Func<IDiagramGroupNode, IDiagramGraph, bool> ShouldCollapseFunc { get; }

    public static bool CollapseBigFoldersFunc(IDiagramGroupNode node, IDiagramGraph graph)
    {
      return CollapseBigFoldersFunc(node, graph, groupNode => false);
    }

    /// <summary>True for a big folder, unless it is one to keep expanded.</summary>
    public static bool CollapseBigFoldersFunc(IDiagramGroupNode node, IDiagramGraph graph, Func<IDiagramGroupNode, bool> keepExpanded)
    {
      return node.NestedElements.Count > BigFolderElementsCount && !keepExpanded(node);
    }
  }
}
