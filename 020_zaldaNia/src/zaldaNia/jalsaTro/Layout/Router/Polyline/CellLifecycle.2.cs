/*
 * Static container for a listener that is notified when a route cell is created, split into
 * sub-cells, or finalized.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public static class CellLifecycle {
		public interface ICellLifecycleListener {
			void OnCellCreated(RouteCell createdCell);

			void OnCellSplit(RouteCell cell, zaldaNia.jalsaTro.Util.IList subCells);

			void OnCellFinalized(RouteCell finalizedCell);
		}
	}
}
