/*
 * Handles an edge's movement given a context, arguments and a counted sequence of movement infos.
 */
namespace zxGs
{
    public interface IEdgeMovementHandler
    {
        void HandleMovement([Fxfb] Tx9x context, [Fxfb] QxOc args, [Fxfb] zaldaNia.Utils.IListEnumerable<CxqI> movementInfos, [Fxfb] txO9 edge);
    }
}
