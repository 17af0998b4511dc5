using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Edits of an edge's path and ports through the graph, as the layout adapter writes a computed layout back.
    /// </summary>
    public static class GraphEdgeHelper
    {
        /// <summary>
        /// Removes all bends of the edge, the last one first.
        /// </summary>
        public static void ClearBends([NotNull] IGraph graph, [NotNull] IEdge edge)
        {
            while (edge.Bends.Count > 0)
            {
                graph.Remove(edge.Bends[edge.Bends.Count - 1]);
            }
        }

        /// <summary>
        /// The graph's grouping, whose hierarchy holds the table nodes and their contents; null when the graph has none.
        /// </summary>
        [CanBeNull]
        public static IGroupingSupport GetTableHierarchy([NotNull] IGraph graph)
        {
            return graph.Lookup(typeof(IGroupingSupport)) as IGroupingSupport;
        }

        /// <summary>
        /// Moves the port to the location, keeping its location model.
        /// </summary>
        public static void SetPortLocation([NotNull] IGraph graph, [NotNull] IPort port, PointD location)
        {
            graph.SetPortLocationParameter(port, port.LocationModelParameter.Model.CreateParameter(port.Owner, location));
        }
    }
}
