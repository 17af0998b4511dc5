/*
 * A layouter that wraps another ICoreLayouter, exposed through a settable CoreLayouter property.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public interface ICoreLayouterDecorator : ICoreLayouter
  {
    ICoreLayouter CoreLayouter { get; set; }
  }
}
