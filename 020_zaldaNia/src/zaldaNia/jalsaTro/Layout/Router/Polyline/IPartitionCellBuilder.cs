/*
 * Cell lifecycle listener that also applies a configuration to a graph partition and has a Finish
 * step.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPartitionCellBuilder : CellLifecycle.ICellLifecycleListener
	{
		void ApplyPartition(PartitionConfiguration configuration, GraphPartition graphPartition);
		void Finish();
	}
}
