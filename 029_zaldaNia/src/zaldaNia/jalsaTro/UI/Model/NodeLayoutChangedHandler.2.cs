using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A delegate that is used when the layout of a node has changed.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <param name="oldLayout">The layout before the change.</param>
	public delegate void NodeLayoutChangedHandler(INode node, RectD oldLayout);
}
