/*
 * Declares a cell listener that is configured with a RouterConfiguration and a GraphPartition and
 * has a Cleanup method.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPartitionRouter : PolylineRouting.ICellListener
	{
		void Configure(RouterConfiguration configuration, GraphPartition graphPartition);
		void Cleanup();
	}
}
