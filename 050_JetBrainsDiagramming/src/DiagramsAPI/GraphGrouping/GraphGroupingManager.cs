/*
 * Groups a diagram graph with the single grouping provider that matches a GroupingId, then records
 * each grouped element's parent. GroupGraph picks the provider and applies its groupings in turn.
 * Each grouping starts from the top-level nodes the previous grouping produced. Each grouping
 * climbs parent nodes level by level, setting node levels and the graph's grouping depth. Last,
 * for DiagramGraphBase graphs, the hierarchy map is filled from the nested elements of the group
 * nodes.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.ComponentModel;
using JetBrains.Application.Extensibility;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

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


    public void GroupGraph(IDiagramGraph graph, GroupingId id)
    {
      var graphGroupings = myShellFeatureParts.GetFeatureParts<IGraphGroupingProvider>(provider => provider.IsApplicable(id)).ToList();

      // Providers overridden by others are dropped, and at most one may remain.
      var actualProviders = graphGroupings.FilterOverriddenComponents().ToList();

      Assertion.Assert(actualProviders.Count <= 1, "more than one applicable graph grouping providers");

      var actualGroupingProvider = actualProviders.FirstOrDefault();
      // With no provider, grouping is skipped, but the hierarchy map is still built.
      if (actualGroupingProvider != null)
      {
        ICollection<IGraphGrouping> groupingMethods = actualGroupingProvider.GetGroupings();

        var toplevelNodes = graph.Nodes
                                  .Where(node => node.IsValid);

        var nodes = new List<IDiagramGraphElement>(toplevelNodes);

        foreach (var groupingMethod in groupingMethods)
        {
          var levelOneNodes = GroupToplevelNodes(nodes, groupingMethod, graph, 1);
          nodes = levelOneNodes.ToList();
        }
      }

      var diagramGraphBase = graph as DiagramGraphBase;
      if (diagramGraphBase != null)
        BuildHierarchyMap(diagramGraphBase);
    }

    private void BuildHierarchyMap(DiagramGraphBase graph)
    {
      // build up a map node -> parent node for all grouped nodes
      foreach (var diagramGroupNode in graph.GroupNodes)
      {
        var node = diagramGroupNode as IDiagramGroupNode;
        if (node != null)
        {
          foreach (var diagramGraphElement in node.NestedElements)
          {
            // An element nested in several groups ends up mapped to the last group seen.
            graph.HierarchyMap[diagramGraphElement] = node;
          }
        }
      }
    }

    private ICollection<IDiagramGraphElement> GroupToplevelNodes(ICollection<IDiagramGraphElement> toplevelNodes, IGraphGrouping graphGrouping, IDiagramGraph graph, int level)
    {
      var parentNodes = new JetHashSet<IDiagramGraphElement>();
      foreach (var node in toplevelNodes)
      {
        IDiagramGroupNode parentNode = graphGrouping.GetParentNode(node, graph);

        if (parentNode != null)
        {
          parentNode.Level = level;
          parentNodes.Add(parentNode);
        }
      }

      // Recursion stops when no node in the set has a parent, and that set is returned as the top.
      // Example: leaves whose parents get level 1 set depth 2; those parents, whose parents get
      // level 2, set depth 3; if those have no parents, they are returned.
      if (CollectionUtil.IsEmpty(parentNodes))
        return toplevelNodes;

      // grouping depth = level to the most top node
      level++;
      graph.GroupingDepth = level;

      return GroupToplevelNodes(parentNodes, graphGrouping, graph, level);
    }
  }

  public class GroupingId : ConvertableEnumPattern<GroupingId>
  {
    public GroupingId([NotNull] string name) : base(name)
    {
    }
  }
}
