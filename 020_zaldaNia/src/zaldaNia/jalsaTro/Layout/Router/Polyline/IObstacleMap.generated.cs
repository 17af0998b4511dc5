namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Declares obstacle queries by cell or by rectangle, plus map bounds; the rectangle parameter
	/// and Bounds share one type.
	/// </summary>
	public interface IObstacleMap
	{
		zaldaNia.jalsaTro.Util.IList GetObstacles(Cell cell);
		zaldaNia.jalsaTro.Util.IList GetObstaclesInRect(zaldaNia.jalsaTro.Algorithms.Geometry.neakpfdtsa rect);
		zaldaNia.jalsaTro.Algorithms.Geometry.neakpfdtsa Bounds
		{
			get;
		}
	}
}
