/*
 * Declares two internal interfaces that add changing operations to the edge-data and node-info
 * types. One is for edge ends, which can be toggled or given a port constraint. The other is for
 * layout nodes that hold edge cells.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public partial class GroupedIncrementalLayerer
    {
        internal interface EdgeEndBase : IEdgeData
        {
            void SetEnabled(bool enabled);
            /// <summary>
            /// Returns the edge data to use from now on. The implementations here build a new
            /// state, return the same object, or throw.
            /// </summary>
            IEdgeData WithPortConstraint(bool atSource, PortConstraint constraint);
        }

        internal interface IEdgeCellHolder : INodeInfo
        {
            void SetLayerConstraints(ILayer layer);
            void InsertLayer(int index);
            void AddNode(Node node);
            void AddNodeConstraint(LaneKey key);
            /// <summary>
            /// Each call appends a new cell for the edge, which is later handed back to RemoveCell.
            /// </summary>
            LinkedNode GetEdgeCell(Edge edge);
            void RemoveCell(LinkedNode cell);
        }
    }
}
