/*
 * Wraps a diagram graph's valid nodes in group nodes and records which group holds each element.
 * GroupGraph runs each grouping of the one applicable provider in turn, and each grouping works on
 * the top groups left by the previous one. For a DiagramGraphBase, the nested elements of each
 * group node are then mapped to that group, whether or not a provider was found.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Util;
using System.Linq;
using JetBrains.Util.Logging;

namespace JetBrains.Diagramming.DiagramsAPI.GraphGrouping
{
  [ShellComponent]
  public class GraphGroupingManager
  {
    private readonly IFeaturePartsContainer myShellFeatureParts;

    public GraphGroupingManager(IFeaturePartsContainer shellFeatureParts)
    {
      myShellFeatureParts = shellFeatureParts;
    }

    /// <summary>
    /// Add group nodes according to current IGraphGrouping
    /// </summary>
    public void GroupGraph(IDiagramGraph graph, GroupingId id)
    {
      // Overridden providers are dropped first, so at most one applicable provider should remain.
      // If none remains, no grouping is done.
      var groupingProviders = myShellFeatureParts.GetFeatureParts<IGraphGroupingProvider>(provider => provider.IsApplicable(id)).ToList()
        .FilterOverriddenComponents().ToList();
      Assertion.Assert(groupingProviders.Count <= 1, "more than one applicable graph grouping providers");
      var groupingProvider = groupingProviders.FirstOrDefault();
      if (groupingProvider != null)
      {
        var currentGrouping = groupingProvider.GetGroupings();
        var toplevelNodes = graph.Nodes.Where(node => node.IsValid);
        var toplevelNodesList = new List<IDiagramGraphElement>(toplevelNodes);
        // The result of one grouping becomes the input of the next, so later groupings nest around
        // the groups built earlier.
        foreach (var groupIt in currentGrouping)
        {
          var groups = GroupToplevelNodes(toplevelNodesList, groupIt, graph, 1);
          toplevelNodesList = groups.ToList();
        }
      }
      var diagramGraph = graph as DiagramGraphBase;
      if (diagramGraph != null)
      {
        BuildHierarchyMap(diagramGraph);
      }
    }
    
    /// <summary>
    /// Each nested element is mapped to its group node, and a later group overwrites an earlier
    /// entry for the same element.
    /// </summary>
    private void BuildHierarchyMap(DiagramGraphBase graph)
    {
      foreach (var groupNode in graph.GroupNodes)
      {
        var node = groupNode as IDiagramGroupNode;
        if (node != null)
        {
          foreach (var element in node.NestedElements)
          {
            graph.HierarchyMap[element] = node;
          }
        }
      }
    }    

    /// <summary>
    /// Works recursively. It asks for the parent of each node, sets that parent's level and
    /// collects the distinct parents. When no node has a parent, it returns the last input. For
    /// example, two nodes that share parent G give G level 1 and GroupingDepth 2; G has no parent,
    /// so {G} is returned.
    /// </summary>
    private ICollection<IDiagramGraphElement> GroupToplevelNodes(ICollection<IDiagramGraphElement> toplevelNodes, IGraphGrouping graphGrouping, IDiagramGraph graph, int level)
    {
      var newNodes = new JetHashSet<IDiagramGraphElement>();
      foreach (var node in toplevelNodes)
      {
        var group = graphGrouping.GetParentNode(node, graph);
        if (group != null)
        {
          group.Level = level;
          newNodes.Add(group);
        }
      }

      if (newNodes.IsEmpty())
        return toplevelNodes;

      level++;
      graph.GroupingDepth = level;
      return GroupToplevelNodes(newNodes, graphGrouping, graph, level);
    }
  }

  public class GroupingId : ConvertableEnumPattern<GroupingId>
  {
    public GroupingId([NotNull] string name) : base(name)
    {
    }

  }
}
