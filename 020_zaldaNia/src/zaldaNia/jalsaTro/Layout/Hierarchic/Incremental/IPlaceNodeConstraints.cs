/*
 * Records relative placement constraints between nodes, which are named by object ids rather than
 * Node instances. Above and below constraints have three overloads that add a minimum distance and
 * then a weight. Each Add call returns an IPrioritized.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public interface IPlaceNodeConstraints {
				
				object Memento { get; }
				
				/// <summary>
				/// The interface does not extend IDisposable, so a using statement cannot call this
				/// Dispose.
				/// </summary>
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
