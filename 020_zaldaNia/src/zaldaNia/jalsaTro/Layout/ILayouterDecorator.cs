/*
 * Declares a layouter that wraps another core layouter, which is settable through CoreLayouter.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface ILayouterDecorator:ICoreLayouter{
		ICoreLayouter CoreLayouter{get;set;}

	}

}
