/*
 * Collects placement constraints between node ids: place below, above, in the same layer, at the
 * top or at the bottom. Below and above each have three overloads, which add a minimum distance
 * and then a weight, and every add method returns an IPrioritized handle. RemoveConstraints drops
 * the constraints of one node id, Memento exposes the set's state object, and Dispose disposes the
 * set.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlacementConstraintSet
	{
		object Memento { get; }

		void Dispose();

		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId);

		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);

		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);

		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId);

		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);

		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);

		IPrioritized AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);

		IPrioritized AddPlaceNodeAtTopConstraint(object nodeId);

		IPrioritized AddPlaceNodeAtBottomConstraint(object nodeId);

		void RemoveConstraints(object nodeId);
	}
}
