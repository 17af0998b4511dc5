/*
 * A layout algorithm: CanLayout tests a graph, and DoLayout lays it out.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public interface ILayouter
	{
		bool CanLayout(LayoutGraph graph);
		void DoLayout(LayoutGraph graph);
	}
}
