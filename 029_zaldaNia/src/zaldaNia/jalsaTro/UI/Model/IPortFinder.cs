using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A point query may return null when no port is there, whereas a box query always returns a
	/// sequence, which may be empty.
	/// </summary>
	public interface IPortFinder
	{
		/// <summary>
		/// Returns a port for the given location and context.
		/// </summary>
		/// <param name="location">The location of the port.</param>
		/// <param name="ctx">Context for the query.</param>
		[CanBeNull]
		IPort GetPortAt(PointD location, [NotNull] ICanvasContext ctx );

		/// <summary>
		/// Returns a list of ports for the given rectangle and context.
		/// </summary>
		/// <param name="box">The rectangle to specify the query's area.</param>
		/// <param name="ctx">Context for the query.</param>
		[NotNull]
		IEnumerable<IPort> GetPortsInBox( RectD box, [NotNull] ICanvasContext ctx );
	}
}
