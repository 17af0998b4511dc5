/*
 * Resize counterpart of the drag contract: it exposes bounds and methods named for starting,
 * updating, cancelling and finishing a resize, each taking the original bounds, plus the new
 * bounds where they apply.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;

    public interface IResizeHandler
    {
        IRectangle Bounds { get; }

        void InitializeResize([NotNull] IInputModeContext inputModeContext);

        bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

        void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);

        void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
    }
}
