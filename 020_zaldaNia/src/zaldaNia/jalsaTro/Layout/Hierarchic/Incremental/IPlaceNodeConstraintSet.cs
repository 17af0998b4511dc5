/*
 * Collects node placement rules keyed by node id objects: below, above, same layer, at top and at
 * bottom. Each Add method returns a constraint handle whose Priority can be set afterwards.
 * RemoveConstraints takes a single node id, and the set also exposes a Memento and a Dispose
 * method.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlaceNodeConstraintSet
	{
		object Memento { get; }
		void Dispose();
		IPlaceNodeConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId);
		/// <summary>
		/// The shorter overloads leave out the minimum distance and weight; the four-argument forms
		/// take both as ints.
		/// </summary>
		IPlaceNodeConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
		IPlaceNodeConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
		IPlaceNodeConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
		IPlaceNodeConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
		IPlaceNodeConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
		IPlaceNodeConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
		IPlaceNodeConstraint AddPlaceNodeAtTopConstraint(object nodeId);
		IPlaceNodeConstraint AddPlaceNodeAtBottomConstraint(object nodeId);
		void RemoveConstraints(object nodeId);
	}
}
