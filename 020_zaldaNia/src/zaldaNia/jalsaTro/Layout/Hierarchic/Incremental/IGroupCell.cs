/*
 * Exposes a read-only view of one layout cell tied to a group node. The view gives the cell's
 * layer and position, its type and group id, and the node or edge it is associated with. It also
 * gives the parent group, group layers, side layout, label and lane, plus side boxes by side.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public interface IGroupCell {
				
				Node GroupNode { get; }
				
				BorderLine GetSideBox(int side);
				
				BorderLine GetSideBox(int side, INodeLayout nl);
				
				ListCell FirstSameLayerEdgeCell { get; }
				
				int GetSubCellCount();
				
				LayerNodeType Type { get; }
				
				object GroupId { get; }
				
				Node AssociatedNode { get; }
				
				Edge AssociatedEdge { get; }
				
				int Layer { get; }
				
				int Position { get; }
				
				Node ParentGroupNode { get; }
				
				ILayerList GroupLayers { get; }
				
				CellLayout.CellSideLayout SideLayout { get; }
				
				CellLabel Label { get; }
				
				LaneDescriptor Lane { get; }
		}
}
