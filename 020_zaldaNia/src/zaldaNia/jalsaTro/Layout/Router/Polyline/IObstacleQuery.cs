/*
 * Read-only queries over route cells: a cell's neighbors, the cells inside a rectangle, and the
 * overall bounds, with the cell results returned as untyped lists.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public interface IObstacleQuery {
		zaldaNia.jalsaTro.Util.IList GetCellNeighbors(RouteCell cell);

		zaldaNia.jalsaTro.Util.IList GetCells(zaldaNia.jalsaTro.Algorithms.Geometry.Rectangle2D rect);

		zaldaNia.jalsaTro.Algorithms.Geometry.Rectangle2D Bounds { get; }
	}
}
