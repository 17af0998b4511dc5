/*
 * Runs layout phases, optionally from a memento that it can create, return and accept.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface IPhaseRunner
	{
		object CreateMemento();
		#region MementoProperty
		object Memento
		{
			get;
			set;
		}
		#endregion
		void Run(LayoutPhase phase, bool useMemento);
		bool IsEnabled(LayoutPhase phase);
	}
}
