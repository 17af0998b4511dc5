/*
 * Handles one cell entrance, given the entered cell, the common interval, all entry intervals and
 * a context.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IEntranceIntervalHandler
	{
		void HandleEntrance(CellEntrance currentEntrance, LayoutCell enteredCell, CellInterval commonInterval, IList allEnterIntervals, IntervalContext context);
	}
}
