/*
 * A layouter that wraps a settable core layouter and is itself a layouter.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface ILayoutStage : IGraphLayouter {
		IGraphLayouter CoreLayouter { get; set; }
	}
}
