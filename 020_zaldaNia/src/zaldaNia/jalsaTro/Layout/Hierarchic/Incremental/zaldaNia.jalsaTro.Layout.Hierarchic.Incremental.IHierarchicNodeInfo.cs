/*
 * Read-only view of one node's state in the hierarchic layout, combining its HierarchicNodeType,
 * its place in the layer structure, its group context and links to the node or edge it stands for.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IHierarchicNodeInfo
	{
		zaldaNia.jalsaTro.Algorithms.Node GroupNode{get;}

		zaldaNia.jalsaTro.Algorithms.Geometry.SideCell GetSideCell(int side);

		/// <summary>
		/// Unlike GetSideCell, this variant also takes a node layout.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Geometry.SideCell GetSideCellFor(int side, INodeLayout nl);

		zaldaNia.jalsaTro.Algorithms.SameLayerEdgeCell FirstSameLayerEdgeCell{get;}

		int GetIndexInLayer();

		HierarchicNodeType Type{get;}

		object GroupId{get;}

		zaldaNia.jalsaTro.Algorithms.Node AssociatedNode{get;}

		zaldaNia.jalsaTro.Algorithms.Edge AssociatedEdge{get;}

		int Layer{get;}

		int Position{get;}

		zaldaNia.jalsaTro.Algorithms.Node ParentGroupNode{get;}

		ILayerList GroupLayers{get;}

		foahncodkfedlilcok.LabelCellData LabelCellInfo{get;}

		NodePortInfo PortInfo{get;}

		LaneDescriptor Lane{get;}
	}
}
