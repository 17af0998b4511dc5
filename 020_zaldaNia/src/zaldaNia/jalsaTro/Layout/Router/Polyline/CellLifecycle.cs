/*
 * Static holder of a listener interface that is told when a layout cell is created, split into
 * sub-cells, or finalized.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public static class CellLifecycle
	{
		public interface ICellLifecycleListener
		{
			void OnCellCreated(LayoutCell createdCell);
			void OnCellSplit(LayoutCell cell, IList subCells);
			void OnCellFinalized(LayoutCell finalizedCell);
		}
	}
}
