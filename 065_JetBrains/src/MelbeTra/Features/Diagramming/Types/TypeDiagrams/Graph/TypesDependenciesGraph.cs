/*
 * Diagram graph of type dependencies that carries the dependency store it was built from. Beside
 * the base graph it keeps a map from each type element to its node and a separate set of group
 * nodes. AddNode and RemoveNode keep both of these in step with the base graph, so
 * GetTypeElementNode can find a type's node without scanning. Clone copies the valid elements and
 * the layout settings into a new graph that shares the same store.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Util;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypesDependenciesGraph : DiagramGraphBase
  {
    private readonly TypeElementsDependenciesStore myStore;
    /// <summary>
    /// Filled only by AddNode, for nodes that expose a type element; a second node for the same
    /// type makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<ITypeElement, ITypeElementNode> myBindingMap = new Dictionary<ITypeElement, ITypeElementNode>();
    private readonly JetHashSet<IDiagramGroupNode> myGroupNodes = new JetHashSet<IDiagramGroupNode>();

    public TypesDependenciesGraph(TypeElementsDependenciesStore store)
    {
      myStore = store;
    }

    public TypeElementsDependenciesStore Store
    {
      get { return myStore; }
    }

    [CanBeNull]
    public ITypeElementNode GetTypeElementNode(ITypeElement targetTypeElement)
    {
      // Returns null when the type has no node in this graph.
      return myBindingMap.TryGetValue(targetTypeElement);
    }

    public int MaxLevel { get; set; }

    public override IEnumerable<IDiagramGroupNode> GroupNodes
    {
      get { return myGroupNodes; }
    }

    public override void AddNode(IDiagramGraphNode node)
    {
      // Group nodes go only into the group set and are not passed to the base graph.
      var diagramGroupNode = node as IDiagramGroupNode;
      if (diagramGroupNode != null)
      {
        myGroupNodes.Add(diagramGroupNode);
        return;
      }
      base.AddNode(node);

      var typeElementsDependencyNode = node as ITypeElementNode;
      if (typeElementsDependencyNode == null)
        return;

      var typeElement = typeElementsDependencyNode.TypeElement;
      Assertion.AssertNotNull(typeElement, "typeElement != null");

      myBindingMap.Add(typeElement, typeElementsDependencyNode);
    }

    public override bool RemoveNode(IDiagramGraphNode node)
    {
      var rv = base.RemoveNode(node);

      // Edges still attached to the removed node are dropped in both directions, so no edge is
      // left pointing at a node that is gone.
      foreach (var edge in node.Incoming)
      {
        RemoveEdge(edge);
      }

      foreach (var edge in node.Outcoming)
      {
        RemoveEdge(edge);
      }

      var diagramGroupNode = node as IDiagramGroupNode;
      if (diagramGroupNode != null)
      {
        myGroupNodes.Remove(diagramGroupNode);
      }

      var typeElementsDependencyNode = node as ITypeElementNode;
      if (typeElementsDependencyNode != null)
      {
        var typeElement = typeElementsDependencyNode.TypeElement;
        if (typeElement != null)
          myBindingMap.Remove(typeElement);
      }


      // The node is also taken out of its parent group's nested elements, when the graph reports a
      // parent for it.
      var parent = GetImmediateParent(node);
      if (parent != null)
        parent.NestedElements.Remove(node);

      return rv;
    }


    /// <summary>
    /// Elements whose declared element is no longer valid are left out of the clone. The clone keeps
    /// its own binding map, which AddNode filled with just the type nodes copied.
    /// </summary>
    public override IDiagramGraph Clone()
    {
      var result = new TypesDependenciesGraph(myStore);
      foreach (var element in this.Elements())
      {
        var declaredElementNode = element as IDeclaredElementNode;
        if (declaredElementNode == null || declaredElementNode.IsPsiValid())
          result.AddElement(element);
      }

      // The clone's custom elements are cleared before copying, so it holds exactly this graph's
      // custom elements.
      result.CustomElements.Clear();
      foreach (var pair in CustomElements)
      {
        result.CustomElements.Add(pair.Key, pair.Value);
      }
      result.GroupingDepth = GroupingDepth;
      result.HierarchyMap.AddRange(HierarchyMap);
      result.MaxLevel = MaxLevel;

      return result;
    }

    internal void CleanInvalid()
    {
      // Invalid keys are collected first and removed afterwards, because removing from a
      // Dictionary while enumerating it throws.
      var invalidElements = new LocalList<ITypeElement>();

      foreach (var kvp in myBindingMap)
      {
        if (!kvp.Key.IsValid())
          invalidElements.Add(kvp.Key);
      }

      foreach (var invalidElementInfo in invalidElements)
      {
        myBindingMap.Remove(invalidElementInfo);
      }
    }
  }
}
