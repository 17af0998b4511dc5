/*
 * A cell listener that also has Configure, which takes a configuration and a graph partition, and
 * a parameterless Run.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPolylineStage : PolylineCellEvents.ICellListener
	{
		void Configure(tollbrbprmpfepdtrkjjrpq configuration, nirgjbhgdpsgfj graphPartition);

		void Run();
	}
}
