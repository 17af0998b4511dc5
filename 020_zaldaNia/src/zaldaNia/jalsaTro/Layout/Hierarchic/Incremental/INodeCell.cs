/*
 * Per-node data for a layered layout: its type, the node or edge it stands for, group membership
 * and group layers, layer and position, column, row and layer info, and side cells looked up by
 * side index. SetSideCell takes a node layout for a side and returns a side cell; all other
 * members only read.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using Geometry=zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface INodeCell
	{
		Node GroupNode
		{ get; }
		Geometry.SideCell GetSideCell(int side);
		Geometry.SideCell SetSideCell(int side, INodeLayout nl);
		ListCell FirstSameLayerEdgeCell
		{ get; }
		int GetCellCount();
		NodeInfoType Type
		{ get; }
		Object GroupId
		{ get; }
		Node AssociatedNode
		{ get; }
		Edge AssociatedEdge
		{ get; }
		int Layer
		{ get; }
		int Position
		{ get; }
		Node ParentGroupNode
		{ get; }
		ILayerCollection GroupLayers
		{ get; }
		ColumnHolder.ColumnInfo Column
		{ get; }
		RowInfoType RowInfo
		{ get; }
		LayerInfoType LayerInfo
		{ get; }
	}
}
