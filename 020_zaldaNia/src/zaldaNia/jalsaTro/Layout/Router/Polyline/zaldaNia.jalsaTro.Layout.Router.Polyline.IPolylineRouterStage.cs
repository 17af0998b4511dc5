/*
 * A router stage runs over a configuration and graph partition, then Finish, and also receives
 * cell events. CellEvents nests the listener for cell creation, subcell changes and finalization.
 */
using CellEvents = zaldaNia.jalsaTro.Layout.Router.Polyline.CellEvents;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPolylineRouterStage: CellEvents.ICellEventListener
	{
		void Run(PolylineConfiguration configuration, GraphPartition graphPartition);

		void Finish();		
	}

	public static class CellEvents
	{
		public interface ICellEventListener
		{
			void OnCellCreated(PolylineCell createdCell);

			void OnCellSubcellsChanged(PolylineCell cell, zaldaNia.jalsaTro.Util.IList subCells);

			void OnCellFinalized(PolylineCell finalizedCell);
		}
	}
}
