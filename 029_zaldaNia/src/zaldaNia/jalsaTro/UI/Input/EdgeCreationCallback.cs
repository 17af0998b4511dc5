using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Callback for creating new <see cref="zaldaNia.jalsaTro.UI.Model.IEdge"/> instances.
	/// </summary>
	/// <param name="ctx">The input mode context.</param>
	/// <param name="graph">The graph which shall contain the resulting edge.</param>
	/// <param name="sourcePort">The source <see cref="zaldaNia.jalsaTro.UI.Model.IPort"/> which constitutes one end of the edge to be created.</param>
	/// <param name="targetPort">The target <see cref="zaldaNia.jalsaTro.UI.Model.IPort"/> which constitutes the other end of the edge to be created.</param>
	/// <param name="style">A style suggestion by the input mode.</param>
	/// <returns>A <see cref="zaldaNia.jalsaTro.UI.Model.IEdge"/> instance linking the two specified ports or <see langword="null"/>.</returns>
	[CanBeNull]
	public delegate IEdge EdgeCreationCallback([NotNull] IInputModeContext ctx, [NotNull] IGraph graph,
		[NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle style);
}
