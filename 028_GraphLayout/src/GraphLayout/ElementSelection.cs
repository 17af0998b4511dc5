/*
 * Chooses which nodes and edges of a graph a layout sees, based on optional node and edge filters.
 * Initialize does the work for both constructors.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
/// <summary> Provides a filtered list of nodes and edges for a layouter. </summary>
internal class ElementSelection
{
    internal System.Collections.Generic.IEnumerable<zaldaNia.Graph.INode> Nodes;
    internal System.Collections.Generic.IEnumerable<IEdge> Edges;
    internal bool filterNodes;
    internal bool filterEdges;
    /// <summary> Creates an uninitialized instance for subclasses. </summary>
    protected ElementSelection() { }
    /// <summary> Creates an instance from a graph and optional node and edge filters. </summary>
    public ElementSelection([NotNull] IGraph graph, [Nullable] ItemFilter<zaldaNia.Graph.INode> nodeFilter, [Nullable] ItemFilter<IEdge> edgeFilter)
    {
        Initialize(graph, nodeFilter, edgeFilter);
    }

    internal void Initialize([NotNull] IGraph graph, [Nullable] ItemFilter<zaldaNia.Graph.INode> nodeFilter, [Nullable] ItemFilter<IEdge> edgeFilter)
    {
        // A filter with no entries counts as none, so HasFilters decides which of the three
        // branches runs.
        filterNodes = nodeFilter != null && nodeFilter.HasFilters();
        filterEdges = edgeFilter != null && edgeFilter.HasFilters();
        if (filterNodes)
        {
            Nodes = System.Linq.Enumerable.ToList(nodeFilter.ApplyExcludes(graph.j0l1()));
            // The kept nodes go into a set so each edge's endpoint test is a hash lookup.
            System.Collections.Generic.HashSet<zaldaNia.Graph.INode> set = new System.Collections.Generic.HashSet<zaldaNia.Graph.INode>(Nodes);
            System.Collections.Generic.IEnumerable<IEdge> candidates;
            if (filterEdges)
            {
                candidates = edgeFilter.ApplyExcludes(graph.USoA());
            }
            else
            {
                candidates = graph.USoA();
            }

            // Edges must also have both endpoints kept: with node C excluded, an edge from B to C
            // is dropped even when the edge filter passes it.
            Edges = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(candidates, edge => set.Contains(EdgeEndpoints.GetSourceIndex(edge)) && set.Contains(EdgeEndpoints.GetTargetIndex(edge))));
        }
        else if (filterEdges)
        {
            // Without a node filter, the nodes remain the graph's own enumeration rather than a
            // copied list; with no filter at all, the edges do too.
            Nodes = graph.j0l1();
            Edges = System.Linq.Enumerable.ToList(edgeFilter.ApplyExcludes(graph.USoA()));
        }
        else
        {
            Nodes = graph.j0l1();
            Edges = graph.USoA();
        }
    }
}
}
