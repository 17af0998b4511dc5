/*
 * Supplies the namespace grouping. It places each type node, and each namespace group node, inside
 * a group node for its containing namespace. On its first call the grouping scans the graph once
 * to record which namespaces directly hold types. Namespaces in between that hold no type are
 * skipped, so an element lands under the nearest namespace that holds types, or else under the top
 * namespace just below the root. Group nodes are created on demand, stored in graph.CustomElements
 * keyed by namespace, and reused on later calls.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [ShellFeaturePart]
  public class NamespaceGroupingProvider : IGraphGroupingProvider
  {
    public bool IsApplicable(GroupingId id)
    {
      return id == ArchitectureGroupings.Namespaces;
    }

    public ICollection<IGraphGrouping> GetGroupings()
    {
      return new[] { new NamespaceGrouping() };
    }

    private class NamespaceGrouping : IGraphGrouping
    {
      /// <summary>
      /// Filled on the first GetParentNode call and never rebuilt, so nodes added to the graph
      /// after that do not affect the trimming.
      /// </summary>
      private JetHashSet<INamespace> myNamespacesWithTypeElements;

      public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
      {
        if (myNamespacesWithTypeElements == null)
          FillNamespacesWithTypeElements(graph);

        var namespaceLocation = GetNodeContainingNamespace(node);
        if (namespaceLocation != null)
        {
          var trimmedNamespace = TrimIntermediateNamspaces(namespaceLocation);
          // Null means the walk ran out of parents without a match, so the element stays
          // ungrouped.
          if (trimmedNamespace == null)
            return null;

          var existingGroupNode = graph.CustomElements.TryGetValue(trimmedNamespace) as IDiagramGroupNode;
          if (existingGroupNode == null)
          {
            existingGroupNode = new NamespaceGroupNode(trimmedNamespace, graph);
            graph.CustomElements.Add(trimmedNamespace, existingGroupNode);
            graph.AddElement(existingGroupNode);
          }
          else
          {
            // A stored group node that is no longer among the graph's group nodes, for example
            // after removal, is added back before it is reused.
            if (!graph.GroupNodes.Contains(existingGroupNode))
              graph.AddElement(existingGroupNode);
          }
          // Membership is recorded on the group side as well as being returned as the parent.
          existingGroupNode.NestedElements.Add(node);
          return existingGroupNode;
        }
        return null;
      }

      private INamespace TrimIntermediateNamspaces([NotNull] INamespace ns)
      {
        INamespace currentNamespace = ns;
        while (currentNamespace != null)
        {
          // Example: types exist in A and A.B.C.D, and the group for A.B.C.D asks for its parent.
          // Its containing namespace A.B.C holds no type and its parent is not root, so the walk
          // moves on. A.B does the same, and A is found in the set, so A.B.C.D nests directly
          // under A.
          if (myNamespacesWithTypeElements.Contains(currentNamespace))
            return currentNamespace;

          var parentNamespace = currentNamespace.GetContainingNamespace();
          if (parentNamespace != null && parentNamespace.IsRootNamespace)
            return currentNamespace;

          currentNamespace = parentNamespace;
        }
        return null;
      }

      private void FillNamespacesWithTypeElements(IDiagramGraph graph)
      {
        // The element comparer makes different objects for the same namespace count as one entry.
        myNamespacesWithTypeElements = new JetHashSet<INamespace>(DeclaredElementEqualityComparer.ElementComparer);
        foreach (var node in graph.Nodes)
        {
          var typeElementNode = node as ITypeElementNode;
          if (typeElementNode != null)
          {
            var namespaceLocation = GetNodeContainingNamespace(typeElementNode);
            if (namespaceLocation != null)
              myNamespacesWithTypeElements.Add(namespaceLocation);
          }
        }
      }

      [CanBeNull]
      private INamespace GetNodeContainingNamespace([NotNull] IDiagramGraphElement node)
      {
        if (node is ITypeElementNode)
        {
          ITypeElementNode typeElementNode = (ITypeElementNode)node;
          var typeElement = typeElementNode.TypeElement;
          if (typeElement == null)
            return null;
          return typeElement.GetContainingNamespace();
        }
        if (node is NamespaceGroupNode)
        {
          NamespaceGroupNode namespaceGroup = (NamespaceGroupNode)node;
          // A namespace group's parent is its containing namespace, which is how groups end up
          // nested.
          return namespaceGroup.Namespace.GetContainingNamespace();
        }
        return null;
      }
    }
  }
}
