/*
 * Holds layout state in a memento and turns its use on or off per LayoutPhase, which is Layering
 * or Sequencing.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public interface IPhasedLayouter
  {
    object CreateMemento();

    object Memento { get; set; }

    void SetMementoUsage(LayoutPhase phase, bool useMemento);

    bool UsesMemento(LayoutPhase phase);
  }
}
