/*
 * A static class that holds ICellListener, whose three callbacks report that a cell was created,
 * split into a list of sub-cells, or finalized.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public static class PolylineCellEvents
	{
		public interface ICellListener
		{
			void CellCreated(mcqtgdiiqjisc createdCell);

			void CellSubdivided(mcqtgdiiqjisc cell, IList subCells);

			void CellFinalized(mcqtgdiiqjisc finalizedCell);
		}
	}
}
