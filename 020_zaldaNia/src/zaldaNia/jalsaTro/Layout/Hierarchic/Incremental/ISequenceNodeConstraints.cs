/*
 * Collects ordering rules between node ids (before, after, first and last), with a Memento and a
 * Dispose method shaped like IPlaceNodeConstraintSet's.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ISequenceNodeConstraints
	{
		object Memento { get; }
		void Dispose();
		void AddBeforeConstraint(object referenceId, object beforeId);
		void AddAfterConstraint(object referenceId, object afterId);
		void AddFirstConstraint(object nodeId);
		void AddLastConstraint(object nodeId);
	}
}
