/*
 * A layouter that wraps another one, held as a settable core layouter.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public interface IWrappingLayouter: ILayouter
	{
		ILayouter CoreLayouter
		{ get; set; }
	}
}
