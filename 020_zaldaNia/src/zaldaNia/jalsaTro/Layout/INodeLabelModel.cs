namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares a node label model with a default parameter. CalculateLabelBox maps a size and a
	/// parameter object to an OrientedRectangle for a node layout. CalculateParameter maps an
	/// OrientedRectangle back to a parameter object. CalculateLabelPosition returns a YPointPath.
	/// </summary>
	public interface INodeLabelModel {
		object DefaultParameter { get; }
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.ISize labelSize, INodeLayout nodeLayout, object param);
		zaldaNia.jalsaTro.Algorithms.YPointPath CalculateLabelPosition(ILabeledNode nl, INodeLayout nodeLayout);
		object CalculateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, INodeLayout nodeLayout);
	}
}
