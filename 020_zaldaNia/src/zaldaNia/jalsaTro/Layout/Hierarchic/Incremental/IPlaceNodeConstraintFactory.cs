namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Nodes are referred to by id objects. Each Add method returns an IPrioritized handle for the
	/// constraint it created.
	/// </summary>
	public interface IPlaceNodeConstraintFactory {
		object Memento { get;}
		void Dispose();
		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId);
		/// <summary>
		/// minDistance is an int distance between reference and below node.
		/// </summary>
		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
		/// <summary>
		/// weight adds an int weight to the constraint.
		/// </summary>
		IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
		IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
		IPrioritized AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
		IPrioritized AddPlaceNodeAtTopConstraint(object nodeId);
		IPrioritized AddPlaceNodeAtBottomConstraint(object nodeId);
		/// <summary>
		/// Drops every constraint that involves the given node.
		/// </summary>
		void RemoveConstraints(object nodeId);
	}
}
