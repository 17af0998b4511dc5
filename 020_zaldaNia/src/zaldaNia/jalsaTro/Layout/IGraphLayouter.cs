/*
 * The layout contract: CanLayout reports whether DoLayout can handle a given graph.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface IGraphLayouter {
		bool CanLayout(LayoutGraph graph);

		void DoLayout(LayoutGraph graph);
	}
}
