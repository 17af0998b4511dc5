namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public interface IEntranceIntervalHandler {
		/// <summary>
		/// The interval list is the untyped zaldaNia IList, not a generic list.
		/// </summary>
		void HandleEntrance(Entrance currentEntrance, RouteCell enteredCell, RouteInterval commonInterval, zaldaNia.jalsaTro.Util.IList allEnterIntervals, EntranceContext context);
	}
}
