namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Ordering constraints between nodes, referred to by id objects.
	/// </summary>
	public interface IOrderingConstraints {
		object Memento { get;}
		void Dispose();
		void AddPlaceBeforeConstraint(object referenceId, object beforeId);
		void AddPlaceAfterConstraint(object referenceId, object afterId);
		void AddPlaceAtTopConstraint(object nodeId);
		void AddPlaceAtBottomConstraint(object nodeId);
	}
}
