using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Provides the obstacles of the cells of a partition.
	/// </summary>
	public interface IPolylineObstacleIndex : ICellObstacleIndex
	{
		void AddObstacles(IList obstacles, YRectangle bounds);

		IList GetCellPolylineObstacles(LayoutCell cell);

		IList GetRegionsOfObstacle(Obstacle obstacle);

		/// <summary>
		/// Resets all data structures.
		/// </summary>
		void Clear();
	}
}
