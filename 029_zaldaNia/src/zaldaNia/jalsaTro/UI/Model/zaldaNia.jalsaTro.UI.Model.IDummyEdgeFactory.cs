using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Manager used to create dummy edges.
	/// </summary>
	public interface IDummyEdgeManager {
		/// <summary>
		/// Adds a dummy edge connecting the two dummy nodes which in turn the local end points of the dummy edge are connected to.
		/// </summary>
		/// <param name="callback">The callback object providing initialization functionality.</param>
		/// <param name="foldedGraph">The graph to which the dummy edge is going to be added.</param>
		/// <param name="masterEdge">The master edge whose end points reside outside the folder node.</param>
		/// <param name="localSourceNode">The node the dummy edge must be connected to on the source side of the master edge.</param>
		/// <param name="sourceDummy">Indicates whether the source of the dummy edge to be added has to be directed to
		/// the outside of the folder node.</param>
		/// <param name="localTargetNode">The node the dummy edge must be connected to on the target side of the master edge.</param>
		/// <param name="targetDummy">Indicates whether the target of the dummy edge to be added has to be directed to
		/// the inside of the folder node.</param>
		/// <returns><see langword="null"/> if the dummy edge creation has been cancelled. Otherwise the created dummy edge.</returns>
		/// <remarks>
		/// The master edge is only used for reference and is not manipulated. This method is NOT supposed to invoke the
		/// <see cref="CreateDummyEdgeAppearance"/> method. 
		/// </remarks>
		[CanBeNull]
		IEdge AddDummyEdge(
			[NotNull] IFoldedEdgeFactory callback,
			[NotNull] IFoldingView foldedGraph,
			[NotNull] IEdge masterEdge,
			[NotNull] INode localSourceNode,
			bool sourceDummy,
			[NotNull] INode localTargetNode,
			bool targetDummy);

		/// <summary>
		/// Merges the given master edges into the local dummy edge.
		/// </summary>
		/// <param name="callback">The callback object providing initialization functionality.</param>
		/// <param name="foldedGraph">The graph to which the dummy edge has been added.</param>
		/// <param name="localDummyEdge">The dummy edge which has been newly created.</param>
		/// <param name="masterEdges">The master edges of the dummy edge.</param>
		void MergeDummyEdges(
			[NotNull] IEdgeEditor callback,
			[NotNull] IFoldingView foldedGraph,
			[NotNull] IEdge localDummyEdge,
			[NotNull]System.Collections.Generic.IList<IEdge> masterEdges);

		/// <summary>
		/// Callback for dummy edge appearance updates.
		/// </summary>
		/// <param name="callback">The callback object providing initialization functionality.</param>
		/// <param name="foldedGraph">The graph the edge belongs to.</param>
		/// <param name="localDummyEdge">The dummy edge to update.</param>
		/// <param name="masterEdges">The master edges of this dummy edge which are needed to rebuild the style of the dummy edge if necessary.</param>
		void CreateDummyEdgeAppearance([NotNull] IEdgeEditor callback,
																	 [NotNull] IFoldingView foldedGraph,
																	 [NotNull] IEdge localDummyEdge,
																	 [NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
	}
}
