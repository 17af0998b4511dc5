using System.Collections;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The sequence constraints of a run (the grouped layerer's <c>CreateConstraintProvider</c>),
	/// registered under <see cref="GroupedIncrementalLayerer.ConstraintSupportDpKey"/> for the
	/// crossing reducer: which node of a layer must stay before which.
	/// </summary>
	internal abstract class SequenceConstraints
	{
		/// <summary>Puts each layer in an order that keeps the constraints.</summary>
		internal abstract void Apply(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp);

		/// <summary>Whether left must stay before right, so that the two may not be swapped.</summary>
		internal abstract bool IsOrdered(Graph graph, Node left, Node right);

		internal abstract void Prepare(LayoutGraph graph, IItemDataProvider ldp, bool sameLayerEdges);

		internal abstract void Restore(LayoutGraph graph, IItemDataProvider ldp, bool sameLayerEdges);

		/// <summary>Fills the range [offset, offset + scale] that each node's coordinate is scaled into.</summary>
		internal abstract void GetCoordinateRanges(LayoutGraph graph, int[] offsets, int[] scales);

		/// <summary>A comparer of the nodes of a layer that keeps the constraints, else their positions.</summary>
		internal abstract IComparer GetComparer(Graph graph, DoublyLinkedList[] layers, int[] positions);

		internal abstract void Dispose();
	}
}
