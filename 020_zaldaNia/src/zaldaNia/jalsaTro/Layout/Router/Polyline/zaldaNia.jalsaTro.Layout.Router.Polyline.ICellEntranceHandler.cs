/*
 * Handles entering a PolylineCell, given the entrance, common interval, all entry intervals and
 * RoutingContext.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ICellEntranceHandler
	{
		void HandleEntrance(Entrance currentEntrance, 
			PolylineCell enteredCell, CommonInterval commonInterval, 
			zaldaNia.jalsaTro.Util.IList allEnterIntervals, RoutingContext context);
	}
}
