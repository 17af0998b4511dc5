using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Describes a component that reverses edges of a graph.
	/// </summary>
	public interface IEdgeReversalStrategy
	{
		/// <summary>
		/// Called once before any Reverse call, and FinishReversal once after the last.
		/// </summary>
		void PrepareReversal(Graph2 graph, ILayoutDataProvider ldp);
		void Reverse(Graph2 graph, ILayoutDataProvider ldp, Edge edge);
		void FinishReversal(Graph2 graph, ILayoutDataProvider ldp);
	}
}
