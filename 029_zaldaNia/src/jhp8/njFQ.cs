/*
 * Handles a dragged item dropped on an optional target at a location, returning a result that may
 * be null.
 */
namespace jhp8
{
	[CanBeNull]
	public delegate T DropHandler<T>([Lh03] qhNH context, [Lh03] IGraph graph, [Lh03] T draggedItem, [CanBeNull] mhE5 dropTarget, zaldaNia.Geometry.PointD dropLocation) where T : class;
}
