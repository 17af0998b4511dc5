/*
 * An ILayouter that wraps another ILayouter, reached through CoreLayouter.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public interface IDecoratorLayouter : ILayouter
	{
		ILayouter CoreLayouter { get; set; }
	}
}
