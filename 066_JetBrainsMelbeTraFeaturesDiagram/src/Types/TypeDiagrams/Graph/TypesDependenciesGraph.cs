/*
 * A graph of type dependencies tied to a TypeElementsDependenciesStore. Group nodes are kept in
 * their own set and not in the base node collection. Type-element nodes go through the base graph
 * and are also indexed by their type element, so GetTypeElementNode can look them up. AddNode and
 * RemoveNode keep both extra collections in step with the base graph. Clone copies the elements,
 * custom elements and settings into a new graph and drops declared-element nodes whose PSI is no
 * longer valid.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypesDependenciesGraph : DiagramGraphBase
  {
    [NotNull]
    private readonly TypeElementsDependenciesStore myStore;
    /// <summary>
    /// Maps each type element to its one node; Dictionary.Add throws ArgumentException if a second
    /// node for the same type element is added.
    /// </summary>
    private Dictionary<ITypeElement, ITypeElementNode> myBindingMap = new Dictionary<ITypeElement, ITypeElementNode>();

    /// <summary>
    /// Group nodes live only here, because AddNode returns before base.AddNode for them.
    /// </summary>
    private readonly JetHashSet<IDiagramGroupNode> myGroupNodes = new JetHashSet<IDiagramGroupNode>();

    public TypesDependenciesGraph([NotNull] TypeElementsDependenciesStore store)
    {
      myStore = store;
    }

    [NotNull]
    public TypeElementsDependenciesStore Store
    {
      get { return myStore; }
    }

    [CanBeNull]
    public ITypeElementNode GetTypeElementNode(ITypeElement targetTypeElement)
    {
      // Yields null when no node was added for that type element, or when its entry was dropped by
      // RemoveNode or CleanInvalid.
      return myBindingMap.TryGetValue(targetTypeElement);
    }

    public int MaxLevel { get; set; }

    public override IEnumerable<IDiagramGroupNode> GroupNodes
    {
      get { return myGroupNodes; }
    }

    public override void AddNode(IDiagramGraphNode node)
    {
      var groupNode = node as IDiagramGroupNode;
      // Group nodes bypass the base node collection and the binding map entirely.
      if (groupNode != null)
      {
        myGroupNodes.Add(groupNode);
        return;
      }

      base.AddNode(node);

      var typeElementNode = node as ITypeElementNode;
      if (typeElementNode == null)
        return;

      ITypeElement typeElement = typeElementNode.TypeElement;
      Assertion.AssertNotNull(typeElement, "typeElement != null");

      myBindingMap.Add(typeElement, typeElementNode);
    }

    public override bool RemoveNode(IDiagramGraphNode node)
    {
      // After the base removal, every edge touching the node is removed too, so no edge is left
      // pointing at a missing node.
      bool result = base.RemoveNode(node);

      foreach (var incoming in node.Incoming)
        RemoveEdge(incoming);

      foreach (var outcoming in node.Outcoming)
        RemoveEdge(outcoming);

      var groupNode = node as IDiagramGroupNode;
      if (groupNode != null) myGroupNodes.Remove(groupNode);

      var typeElementNode = node as ITypeElementNode;
      if (typeElementNode != null)
      {
        ITypeElement typeElement = typeElementNode.TypeElement;
        if (typeElement != null)
          myBindingMap.Remove(typeElement);
      }

      // Detaches the node from its group's NestedElements so the group stops listing it.
      var immediateParent = GetImmediateParent(node);
      if (immediateParent != null)
        immediateParent.NestedElements.Remove(node);

      return result;
    }

    public override IDiagramGraph Clone()
    {
      var result = new TypesDependenciesGraph(myStore);

      foreach (var e in GraphUtils.Elements(this))
      {
        var node = e as IDeclaredElementNode;
        // Nodes whose PSI has become invalid are left out of the copy.
        if (node != null && !node.IsPsiValid()) continue;

        result.AddElement(e);
      }

      // Cleared before copying so the copy holds exactly this graph's custom entries, which
      // include the group nodes keyed by namespace, folder or assembly.
      result.CustomElements.Clear();
      foreach (var customElementEntry in CustomElements)
        result.CustomElements.Add(customElementEntry.Key, customElementEntry.Value);

      result.GroupingDepth = GroupingDepth;
      result.HierarchyMap.AddRange(HierarchyMap);
      result.MaxLevel = MaxLevel;
      // The copy keeps its own binding map, which AddNode filled with just the type nodes copied.
      return result;
    }

    internal void CleanInvalid()
    {
      LocalList<ITypeElement> invalidTypeElements = new LocalList<ITypeElement>();

      // Invalid keys are gathered first and removed afterwards, because removing from a Dictionary
      // while enumerating it throws InvalidOperationException.
      foreach (var keyValuePair in myBindingMap)
      {
        if (!keyValuePair.Key.IsValid())
          invalidTypeElements.Add(keyValuePair.Key);
      }

      foreach (var typeElement in invalidTypeElements)
        myBindingMap.Remove(typeElement);
    }
  }
}
