/*
 * Computes a number for each node of a filtered graph, plus a total weight, by calling Groups.wc1I
 * on a SubgraphView. ComputeGroups and ComputeGroupsAsync prepare a fresh GroupContext from the
 * exclusion filters. Analyze builds the view and passes the algorithm a Cost wrapper around an
 * empty node dictionary, together with the SplitIsolatedNodes flag. It returns that dictionary
 * read-only alongside the call's return value.
 */
namespace GraphLayout
{
  public class GroupAnalyzer
  {
    private global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> excludedNodes;

    private global::GraphLayout.ItemFilter<global::GraphCore.IEdge> excludedEdges;

    /// <summary>
    /// Defaults to true. It is read inside Analyze, so for the async call its value is taken when
    /// the delegate runs.
    /// </summary>
    private bool splitIsolatedNodes = true;

    [global::System.ComponentModel.DefaultValue(true)]
    public bool SplitIsolatedNodes
    {
      get
      {
        return splitIsolatedNodes;
      }
      set
      {
        splitIsolatedNodes = value;
      }
    }

    [global::GraphCore.NotNull]
    public GroupResult ComputeGroups([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new GroupContext();
      PrepareContext(graph, context);
      return Analyze(graph, context);
    }

    [global::GraphCore.NotNull]
    public global::System.Threading.Tasks.Task<GroupResult> ComputeGroupsAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new GroupContext();
      PrepareContext(graph, context);
      return global::GraphCore.TaskRunner<GroupResult>.CVyG(() => Analyze(graph, context));
    }

    private GroupResult Analyze(global::GraphCore.IGraph graph, GroupContext context)
    {
      try
      {
        var view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        // Starts empty, and the algorithm reaches it only through the Cost wrapper from
        // AsNodeDataMap. The same dictionary object becomes GroupResult.NodeValues, so node values
        // are whatever was stored through that wrapper.
        var values = new global::GraphCore.NodeDictionary<global::zaldaNia.Graph.INode, double>();
        global::AlgorithmCore.Cost cost = view.AsNodeDataMap<double>(values);
        // The returned number becomes the result's total weight.
        double totalWeight = global::zaldaNia.Algorithms.Groups.wc1I(view.Subgraph, cost, SplitIsolatedNodes);
        return new GroupResult(new global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double>(values), totalWeight);
      }
      catch (global::System.Exception exception)
      {
        // Every failure is rethrown as InvalidOperationException, with the original exception as
        // inner exception.
        throw new global::System.InvalidOperationException(exception.Message, exception);
      }
    }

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
    /// Passes the backing filter fields, which stay null until their properties are read or set.
    /// </summary>
    private void PrepareContext(global::GraphCore.IGraph graph, GroupContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
    }

    private sealed class GroupContext : global::GraphLayout.ElementSelection
    {
    }

    /// <summary>
    /// Node values and total weight are fixed by the constructor. Setters are internal, and the
    /// weight is read through GetTotalWeight, not through a property.
    /// </summary>
    public sealed class GroupResult
    {
      private global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double> nodeValues;

      private double totalWeight;

      internal GroupResult(global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double> values, double weight)
      {
        NodeValues = values;
        SetTotalWeight(weight);
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double> NodeValues
      {
        get
        {
          return nodeValues;
        }
        internal set
        {
          nodeValues = value;
        }
      }

      public double GetTotalWeight()
      {
        return totalWeight;
      }

      internal void SetTotalWeight(double value)
      {
        totalWeight = value;
      }
    }
  }
}
