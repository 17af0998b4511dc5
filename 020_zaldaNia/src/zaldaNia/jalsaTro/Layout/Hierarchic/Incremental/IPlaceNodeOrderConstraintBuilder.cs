/*
 * Declares a builder of order constraints between nodes identified by id objects: before, after,
 * at start and at end. It returns nothing from these calls and exposes an object Memento.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{

	public interface IPlaceNodeOrderConstraintBuilder
	{

		void Dispose();
		void AddPlaceNodeBeforeConstraint(object referenceId, object beforeId);
		void AddPlaceNodeAfterConstraint(object referenceId, object afterId);
		void AddPlaceNodeAtStartConstraint(object nodeId);
		void AddPlaceNodeAtEndConstraint(object nodeId);
		object Memento
		{
			get;
		}
	}
}
