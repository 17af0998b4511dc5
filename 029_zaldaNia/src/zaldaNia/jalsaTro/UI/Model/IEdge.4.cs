using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry;
using System.Diagnostics.CodeAnalysis;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Represents an edge in a graph together with the source and target ports
	/// as well as a collection of associated bend points.
	/// </summary>
	public interface IEdge : IPortOwner, ILabelOwner
	{
		/// <summary>
		/// The collection of <see cref="IBend"/> instances of this edge.
		/// </summary>
		[NotNull]
		IListEnumerable<IBend> Bends { get; }

		/// <summary>
		/// Gets the source port of this edge.
		/// May be null, which means that this edge is source dangling.
		/// </summary>
		IPort SourcePort { get; }

		/// <summary>
		/// Gets the target port of this edge.
		/// May be null, which means that this edge is target dangling.
		/// </summary>
		IPort TargetPort { get; }

		/// <summary>
		/// Gets the visual style of this instance.
		/// </summary>
		[NotNull]
		IEdgeStyle Style { get; }
	}
}
