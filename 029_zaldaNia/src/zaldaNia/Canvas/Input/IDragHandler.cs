/*
 * Contract for a draggable item: a location that is marked not null, and methods named for
 * starting a drag, each move, cancelling and finishing, all given the input mode context.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;

    public interface IDragHandler
    {
        [NotNull]
        zaldaNia.Canvas.Geometry.LocationD Location { get; }

        void InitializeDrag([NotNull] IInputModeContext inputModeContext);

        /// <summary>
        /// Both the original and the new point arrive on each call, so an implementation can work
        /// from the start point rather than from the previous step.
        /// </summary>
        bool HandleMove([NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);

        void CancelDrag([NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation);

        void DragFinished([NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);
    }
}
