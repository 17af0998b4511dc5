/*
 * Declares an executor that runs layout phases, optionally with a memento it can create, get and
 * set.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public interface IPhaseExecutor{
		object CreateMemento();
		object Memento{get;set;}
		void ExecutePhase(LayoutPhase phase,bool useMemento);
		bool IsPhaseEnabled(LayoutPhase phase);
	}
}
