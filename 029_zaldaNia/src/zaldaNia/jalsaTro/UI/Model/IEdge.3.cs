/*
 * Read-only view of a graph edge: its bends, two end ports and style, besides the ports and labels
 * it owns.
 */
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// The interface for graph edges.
	/// </summary>
	public interface IEdge : IPortOwner, ILabelOwner
	{
		[NotNull]
		zaldaNia.Canvas.Model.IListEnumerable<IBend> Bends { get; }

		/// <summary>
		/// The ports carry no NotNull mark, unlike Bends and Style.
		/// </summary>
		IPort SourcePort { get; }

		IPort TargetPort { get; }

		[NotNull]
		IEdgeStyle Style { get; }
	}
}
