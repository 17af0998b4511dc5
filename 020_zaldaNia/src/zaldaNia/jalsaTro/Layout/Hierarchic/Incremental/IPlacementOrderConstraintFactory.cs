/*
 * Contract for collecting ordering constraints between nodes referenced by plain id objects,
 * either relative to another node or at the start or end, with a Memento and Dispose.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlacementOrderConstraintFactory
	{
		object Memento {get;}

		void Dispose();

		void AddPlaceBeforeConstraint(
			object referenceId,	object beforeId);

		void AddPlaceAfterConstraint(
			object referenceId,	object afterId);

		void AddPlaceAtStartConstraint(object nodeId);

		void AddPlaceAtEndConstraint(object nodeId);
	}
}
