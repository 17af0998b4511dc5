namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Extends IObstacleMap with setting obstacles within bounds, getting obstacle lists per cell
	/// and per obstacle, and clearing.
	/// </summary>
	public interface IMutableObstacleMap : IObstacleMap
	{
		void SetObstacles(zaldaNia.jalsaTro.Util.IList obstacles, zaldaNia.jalsaTro.Algorithms.Geometry.neakpfdtsa bounds);
		zaldaNia.jalsaTro.Util.IList GetCellObstacles(Cell cell);
		zaldaNia.jalsaTro.Util.IList GetObstaclesForObstacle(Obstacle obstacle);
		void Clear();
	}
}
