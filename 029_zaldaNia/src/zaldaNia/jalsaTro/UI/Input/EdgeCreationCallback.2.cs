/*
 * Delegate signature for creating an edge between a source and a target port of a graph, with a
 * given style, within an input-mode context.
 */
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// The callback may return null instead of an edge.
	/// </summary>
	[CanBeNull]
	public delegate IEdge EdgeCreationCallback([NotNull] IInputModeContext ctx, [NotNull] IGraph graph, [NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle style);
}
