/*
 * A phase runner that can save its state as a memento and run Layering or Sequencing, optionally
 * from that memento.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public interface IUndoablePhase {
		object SaveState();

		object Memento { get; set; }

		void RunPhase(LayoutPhase phase, bool useMemento);

		bool IsPhaseEnabled(LayoutPhase phase);
	}
}
