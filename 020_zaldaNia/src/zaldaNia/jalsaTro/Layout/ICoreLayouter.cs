/*
 * Layout step contract: CanTransform tests a graph and Transform lays it out.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public interface ICoreLayouter
  {
    bool CanTransform(LayoutGraph graph);

    void Transform(LayoutGraph graph);
  }
}
