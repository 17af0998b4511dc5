/*
 * Executes and queries layout phases, with a memento object that can be created, read or set.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface IPhaseController
	{
		object Memento { get; set; }

		object CreateMemento();

		void ExecutePhase(LayoutPhase phase, bool useMemento);

		bool IsPhaseEnabled(LayoutPhase phase);
	}
}
