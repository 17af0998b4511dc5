namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Extends ILayouter with a settable inner ILayouter named CoreLayouter.
	/// </summary>
	public interface IDelegatingLayouter : ILayouter {
		ILayouter CoreLayouter { get; set; }
	}
}
