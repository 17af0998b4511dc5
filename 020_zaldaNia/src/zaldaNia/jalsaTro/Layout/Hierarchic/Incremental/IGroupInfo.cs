/*
 * Exposes the data held for a node in a layered graph: its group node and parent group node, layer
 * and position, kind, group id, associated node and edge, lane descriptor, style and placement.
 * Every property has only a getter. The sole setter-style member is SetSideCell, which takes an
 * int side and a node layout and returns the same cell type that GetSideCell reads for that side.
 * Same-layer edges can be reached through a first cell or counted.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IGroupInfo
	{
		Node GroupNode
		{
			get;
		}

		lcbjkblpik GetSideCell(int side);

		lcbjkblpik SetSideCell(int side, INodeLayout nl);

		kflsbjdj FirstSameLayerEdgeCell
		{
			get;
		}

		int CountSameLayerEdges();

		DummyNodeKind Type
		{
			get;
		}

		object GroupId
		{
			get;
		}

		Node AssociatedNode
		{
			get;
		}

		Edge AssociatedEdge
		{
			get;
		}

		int Layer
		{
			get;
		}

		int Position
		{
			get;
		}

		Node ParentGroupNode
		{
			get;
		}

		ILayerList GroupLayers
		{
			get;
		}

		hjpjgmnrmdpctkkaim.arhkdidgsrdmnsg Style
		{
			get;
		}

		ibkttkirogrlnmglraor Placement
		{
			get;
		}

		pafkhkjjphdhtiigti LaneDescriptor
		{
			get;
		}
	}
}
