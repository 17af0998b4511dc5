/*
 * Two phases, Layering = 1 and Sequencing = 2, which IPhasedLayouter uses for its memento
 * settings.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum LayoutPhase : sbyte
  {
    Layering = 1,
    Sequencing = 2,
  }
}
