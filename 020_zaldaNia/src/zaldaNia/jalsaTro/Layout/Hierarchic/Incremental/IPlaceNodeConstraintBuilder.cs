/*
 * Declares a builder of placement constraints between nodes identified by plain id objects: below,
 * above, same layer, at top and at bottom. Each Add method returns an IPriorityConstraint whose
 * Priority can then be read or set. RemoveConstraints takes a single node id, and Memento is
 * exposed only as an object.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlaceNodeConstraintBuilder
	{
		void Dispose();
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId);
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
		/// <summary>
		/// This is the longest overload. The shorter below and above overloads omit weight, or both
		/// weight and minDistance, and all of these are ints.
		/// </summary>
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
		IPriorityConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
		IPriorityConstraint AddPlaceNodeAtTopConstraint(object nodeId);
		IPriorityConstraint AddPlaceNodeAtBottomConstraint(object nodeId);
		void RemoveConstraints(object nodeId);
		object Memento
		{
			get;
		}
	}
}
