/*
 * Declares a layouter that reports whether it can lay out a graph and then lays it out.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface ICoreLayouter{
		bool CanLayout(Graph2 graph);
		void DoLayout(Graph2 graph);
	}

}
