namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Declares routing one entrance into an entered cell, given the common interval, all enter
	/// intervals and the routing context.
	/// </summary>
	public interface IEntranceRouter
	{
		void RouteEntrance(Entrance currentEntrance, Cell enteredCell, Interval commonInterval, zaldaNia.jalsaTro.Util.IList allEnterIntervals, RoutingContext context);
	}
}
