namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares one method that returns a label YPoint from a node layout and four offset values.
	/// </summary>
	public interface ILabelOffsetProvider {
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint GetLabelPosition(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}
}
