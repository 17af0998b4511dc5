namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	/// <summary>
	/// A cell lifecycle listener that additionally takes a partition configuration and has a
	/// Cleanup call.
	/// </summary>
	public interface ICellPartitionListener : CellLifecycle.ICellLifecycleListener {
		void Configure(PartitionConfiguration configuration, GraphPartition graphPartition);

		void Cleanup();
	}
}
