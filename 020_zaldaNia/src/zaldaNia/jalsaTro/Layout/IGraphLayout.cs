namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares lookups of node, edge and label layouts by node or edge object, plus a bounding
	/// Rectangle for the whole layout.
	/// </summary>
	public interface IGraphLayout {
		INodeLayout GetNodeLayout(object node);
		IEdgeLayout GetEdgeLayout(object edge);
		ILabeledNode[] GetNodeLabelLayouts(object node);
		IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);
		zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox();
	}
}
