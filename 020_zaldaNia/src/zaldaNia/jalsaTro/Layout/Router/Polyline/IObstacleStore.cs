namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	/// <summary>
	/// Adds writes to the query side: SetObstacles takes obstacles together with bounds, there is
	/// Clear, and two lookups map cells to obstacles and obstacles to cells.
	/// </summary>
	public interface IObstacleStore : IObstacleQuery {
		void SetObstacles(zaldaNia.jalsaTro.Util.IList obstacles, zaldaNia.jalsaTro.Algorithms.Geometry.Rectangle2D bounds);

		zaldaNia.jalsaTro.Util.IList GetObstaclesForCell(RouteCell cell);

		zaldaNia.jalsaTro.Util.IList GetCells(Obstacle obstacle);

		void Clear();
	}
}
