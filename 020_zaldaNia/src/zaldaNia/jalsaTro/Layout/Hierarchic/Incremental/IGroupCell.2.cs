/*
 * Declares a cell tied to a group node in the incremental hierarchic layout, exposing a side box
 * per side (optionally for a given node layout), cell count, type, group ID, layer and position,
 * associated node and edge, parent group, group layers, spacing, routing and port data.
 */
using System;
using ns1=zaldaNia.jalsaTro.Algorithms;
using ns2=zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental{
	public interface IGroupCell{
		ns1.Node GroupNode{get;}

		ns2.CellSide GetSideBox(int side);
		ns2.CellSide GetSideBoxForLayout(int side,INodeLayout nl);
		ns1.hkbnkfes FirstSameLayerEdgeCell{get;}
		int GetCellCount();
		DummyNodeKind Type{get;}
		object GroupId{get;}

		ns1.Node AssociatedNode{get;}
		ns1.Edge AssociatedEdge{get;}
		int Layer{get;}
		int Position{get;}
		ns1.Node ParentGroupNode{get;}
		ILayerList GroupLayers{get;}
		lbbelelrrncpecplgt.meedamglecbnpgq CellSpacing{get;}
		qrfjtarmnksitdeqaetr Routing{get;}
		LaneDescriptor Ports{get;}

	}

}
