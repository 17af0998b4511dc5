/*
 * Snaps a point belonging to an item of type T onto a grid described by two spacings and an
 * origin.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Geometry.Structs;

    public interface IGridSnapper<T>
    {
        double HorizontalGridWidth { get; }

        double VerticalGridWidth { get; }

        PointD GridOrigin { get; }

        /// <summary>
        /// Takes a mutable point, so a snapped result can be written back into it, with a separate
        /// policy for each axis.
        /// </summary>
        bool SnapToGrid([NotNull] IInputModeContext context, T item, 
            [NotNull] zaldaNia.Canvas.Geometry.MutablePointD point, 
            SnappingPolicy xSnapPolicy, 
            SnappingPolicy ySnapPolicy);
    }
}
