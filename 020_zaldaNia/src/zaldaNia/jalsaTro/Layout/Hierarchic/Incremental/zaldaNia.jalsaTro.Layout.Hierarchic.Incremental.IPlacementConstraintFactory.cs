/*
 * Contract for adding layer placement constraints between nodes referenced by id objects: below,
 * above, same layer, top or bottom. Each add method returns an IPrioritized, and RemoveConstraints
 * takes a single node id.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlacementConstraintFactory
	{
		object Memento {get;}

		void Dispose();

		IPrioritized AddPlaceNodeBelowConstraint(
			object referenceId, object belowId);
		
		/// <summary>
		/// Later overloads add a minimum distance and, in the third form, a weight.
		/// </summary>
		IPrioritized AddPlaceNodeBelowConstraint(
			object referenceId, object belowId, int minDistance);

		IPrioritized AddPlaceNodeBelowConstraint(
			object referenceId, object belowId, int minDistance, int weight);

		IPrioritized AddPlaceNodeAboveConstraint(
			object referenceId, object aboveId);

		IPrioritized AddPlaceNodeAboveConstraint(
			object referenceId, object aboveId, int minDistance);

		IPrioritized AddPlaceNodeAboveConstraint(
			object referenceId, object aboveId, int minDistance, int weight);

		IPrioritized AddPlaceNodeInSameLayerConstraint(
			object referenceId, object sameLayerId);

		IPrioritized AddPlaceNodeAtTopConstraint(object nodeId);

		IPrioritized AddPlaceNodeAtBottomConstraint(object nodeId);

		void RemoveConstraints(object nodeId);
	}
}
