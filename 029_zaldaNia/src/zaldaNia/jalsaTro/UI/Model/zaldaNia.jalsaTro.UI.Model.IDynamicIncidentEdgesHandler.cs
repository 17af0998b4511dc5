using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Interface for creating the edges of a folded graph.
	/// </summary>
	public interface IFoldedEdgeFactory {

		/// <summary>
		/// Adds a dummy edge between the given source and target port.
		/// </summary>
		/// <param name="sourcePort">The source port for the dummy edge.</param>
		/// <param name="targetPort">The target port for the dummy edge.</param>
		/// <returns>The dummy edge to be added.</returns>
		[NotNull]
		IEdge CreateEdge([CanBeNull] IPort sourcePort, [CanBeNull] IPort targetPort);

		/// <summary>
		/// Converts the given dummy edge.
		/// </summary>
		/// <param name="dummyEdge">The dummy edge to convert.</param>
		[NotNull]
		IEdge ConvertDummyEdge([NotNull] IEdge dummyEdge);

		/// <summary>
		/// Gets the currently built dummy edge.
		/// </summary>
		/// <returns>The dummy edge or <see langword="null"/> if no dummy edge has been created yet.</returns>
		[CanBeNull]
		IEdge GetCurrentEdge();

		/// <summary>
		/// Enumerates the adjacent edges.
		/// </summary>
		/// <param name="ignoreDirection">
		/// Whether the direction of the edges should be ignored.
		/// </param>
		[NotNull]
		System.Collections.Generic.IEnumerable<IEdge> GetAdjacentEdges(bool ignoreDirection);
	}
}
