/*
 * Splits a graph, after exclusion filters, into node groups and reports each group's nodes and the
 * edges running inside it. ComputeComponents or ComputeComponentsAsync prepares a fresh
 * ComponentContext from the current filters. FindComponents then builds a SubgraphView, passes its
 * subgraph to ComponentSplitter.Qx3k, and turns the returned NodeGroup array into ComponentGroup
 * objects plus two lookup maps keyed by the caller's nodes. A group's position in that array is
 * its component index throughout the result.
 */
namespace GraphLayout
{
  public sealed class ComponentFinder3
  {
    private global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> excludedNodes;

    private global::GraphLayout.ItemFilter<global::GraphCore.IEdge> excludedEdges;

    [global::GraphCore.NotNull]
    public ComponentResult ComputeComponents([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new ComponentContext();
      PrepareContext(graph, context);
      return FindComponents(graph, context);
    }

    [global::GraphCore.NotNull]
    public global::System.Threading.Tasks.Task<ComponentResult> ComputeComponentsAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new ComponentContext();
      PrepareContext(graph, context);
      return global::GraphCore.TaskRunner<ComponentResult>.CVyG(() => FindComponents(graph, context));
    }

    /// <summary>
    /// Static, so it depends only on the graph and the prepared context; the class's filters are
    /// not read here. Any exception in the body is rewrapped as InvalidOperationException.
    /// </summary>
    private static ComponentResult FindComponents(global::GraphCore.IGraph graph, ComponentContext context)
    {
      try
      {
        var view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        // Each NodeGroup's array index becomes the component index stored for its nodes, and also
        // the position of its entry in both components and componentEdges.
        global::AlgorithmCore.NodeGroup[] groups = global::AlgorithmCore.ComponentSplitter.Qx3k(view.Subgraph);
        // Keyed by original nodes, so the edge pass below can look up the endpoints of the
        // caller's edges directly.
        var componentIndex = new global::GraphCore.NodeDictionary<global::zaldaNia.Graph.INode, int>();
        componentIndex.p3YL(-1);
        var groupMap = new global::GraphCore.NodeDictionary<global::zaldaNia.Graph.INode, global::GraphLayout.ComponentGroup>();
        var components = new global::System.Collections.Generic.List<global::GraphLayout.ComponentGroup>();
        // Position i holds the same list object that was passed to FromList for
        // components[i].Edges. Edges appended here in the second loop are therefore the ones meant
        // for that component.
        var componentEdges = new global::System.Collections.Generic.List<global::System.Collections.Generic.IList<global::GraphCore.IEdge>>();

        for (int index = 0; index < groups.Length; index++)
        {
          global::AlgorithmCore.NodeGroup group = groups[index];
          var nodes = new global::System.Collections.Generic.List<global::zaldaNia.Graph.INode>();
          var edges = new global::System.Collections.Generic.List<global::GraphCore.IEdge>();
          componentEdges.Add(edges);
          // The lists are wrapped before they are filled: nodes are added in the loop just below,
          // and edges only in the later edge pass.
          var component = new global::GraphLayout.ComponentGroup
          {
            Nodes = global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode>.FromList(nodes),
            Edges = global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.FromList(edges)
          };
          components.Add(component);

          foreach (global::AlgorithmCore.NodeRef nodeRef in group)
          {
            global::zaldaNia.Graph.INode node = view.ToOriginalNode(nodeRef);
            nodes.Add(node);
            // Both lookups are filled together, so for every grouped node, index i in
            // NodeComponentIndex pairs with components[i] in NodeGroupMap.
            componentIndex[node] = index;
            groupMap[node] = component;
          }
        }

        // Walks the subgraph's edges, mapped back to original edges, and keeps an edge only when
        // its source and target share a component index. For example, an edge from group 0 to
        // group 2 is added nowhere, while one with both ends in group 1 is appended to
        // componentEdges[1].
        foreach (var edge in global::System.Linq.Enumerable.Select<global::zaldaNia.Algorithms.Edge, global::GraphCore.IEdge>(view.Subgraph.GPG0(), subgraphEdge => view.ToOriginalEdge(subgraphEdge)))
        {
          int sourceComponent = componentIndex[global::GraphCore.EdgeEndpoints.GetSourceIndex(edge)];

          if (sourceComponent == componentIndex[global::GraphCore.EdgeEndpoints.GetTargetIndex(edge)])
          {
            componentEdges[sourceComponent].Add(edge);
          }
        }

        // The result exposes the lists and dictionaries built above, wrapped read-only. Components
        // keeps the NodeGroup array order.
        return new ComponentResult
        {
          Components = global::GraphLayout.ListWrapper<global::GraphLayout.ComponentGroup>.FromList(components),
          NodeComponentIndex = new global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, int>(componentIndex),
          NodeGroupMap = new global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, global::GraphLayout.ComponentGroup>(groupMap)
        };
      }
      catch (global::System.Exception exception)
      {
        // Any failure during splitting or mapping is rethrown as InvalidOperationException,
        // keeping the message and the original as inner exception.
        throw new global::System.InvalidOperationException(exception.Message, exception);
      }
    }

    /// <summary>
    /// Created lazily on first read, and the setter accepts null. PrepareContext reads the backing
    /// field instead of this property.
    /// </summary>
    [global::GraphCore.NotNull]
    public global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> ExcludedNodes
    {
      get
      {
        return excludedNodes ?? (excludedNodes = new global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode>());
      }
      set
      {
        excludedNodes = value;
      }
    }

    [global::GraphCore.NotNull]
    public global::GraphLayout.ItemFilter<global::GraphCore.IEdge> ExcludedEdges
    {
      get
      {
        return excludedEdges ?? (excludedEdges = new global::GraphLayout.ItemFilter<global::GraphCore.IEdge>());
      }
      set
      {
        excludedEdges = value;
      }
    }

    /// <summary>
    /// Only initializes the inherited selection, using the graph and the two backing fields. Those
    /// fields are null until the matching properties are read or set.
    /// </summary>
    private void PrepareContext(global::GraphCore.IGraph graph, ComponentContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
    }

    private sealed class ComponentContext : global::GraphLayout.ElementSelection
    {
    }

    /// <summary>
    /// Constructed only inside the assembly. FindComponents sets all three properties, and
    /// Components[i] corresponds to the value i in NodeComponentIndex.
    /// </summary>
    public sealed class ComponentResult
    {
      private global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, int> nodeComponentIndex;

      private global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, global::GraphLayout.ComponentGroup> nodeGroupMap;

      private global::GraphLayout.ListWrapper<global::GraphLayout.ComponentGroup> components;

      internal ComponentResult()
      {
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, int> NodeComponentIndex
      {
        get
        {
          return nodeComponentIndex;
        }
        internal set
        {
          nodeComponentIndex = value;
        }
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, global::GraphLayout.ComponentGroup> NodeGroupMap
      {
        get
        {
          return nodeGroupMap;
        }
        internal set
        {
          nodeGroupMap = value;
        }
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ListWrapper<global::GraphLayout.ComponentGroup> Components
      {
        get
        {
          return components;
        }
        internal set
        {
          components = value;
        }
      }
    }
  }
}
