namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares a capability check and a layout run, both on a LayoutGraph.
	/// </summary>
	public interface ILayouter {
		bool CanLayout(LayoutGraph graph);
		void DoLayout(LayoutGraph graph);
	}
}
