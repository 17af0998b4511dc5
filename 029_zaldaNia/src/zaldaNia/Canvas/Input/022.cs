using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Handles the dragging of a location.
    /// </summary>
    public interface IDragHandler
    {
        /// <summary>
        /// The position being dragged. It is never null.
        /// </summary>
        [NotNull]
        IPositionProvider Location { get; }

        /// <summary>
        /// Called once before any HandleMove call of a drag.
        /// </summary>
        void InitializeDrag([NotNull] IInputModeContext inputModeContext);

        /// <summary>
        /// Called for each move, always with the location the drag started from. The returned bool
        /// tells whether anything changed.
        /// </summary>
        bool HandleMove([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);

        /// <summary>
        /// Ends the drag without applying it. The handler is expected to restore originalLocation.
        /// </summary>
        void CancelDrag([NotNull] IInputModeContext inputModeContext, PointD originalLocation);

        /// <summary>
        /// Ends the drag and applies newLocation. Either this method or CancelDrag ends a drag,
        /// never both.
        /// </summary>
        void DragFinished([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);
    }

    /// <summary>
    /// The context an input mode runs in.
    /// </summary>
    public interface IInputModeContext : IContextLookup
    {
        /// <summary>
        /// Null when the mode is not running in a canvas.
        /// </summary>
        [CanBeNull]
        CanvasControl CanvasControl { get; }

        /// <summary>
        /// Null for a top-level mode.
        /// </summary>
        [CanBeNull]
        IInputMode ParentInputMode { get; }
    }

    /// <summary>
    /// An input mode that is controlled by an input mode controller.
    /// </summary>
    public interface IControlledInputMode : IInputMode
    {
        /// <summary>
        /// While false, the controller is expected not to route input to this mode.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Null means no cursor is preferred.
        /// </summary>
        [CanBeNull]
        System.Windows.Input.Cursor PreferredCursor { get; }

        /// <summary>
        /// Write-only, so the controller can attach itself to the mode.
        /// </summary>
        InputModeController Controller { set; }
    }

    /// <summary>
    /// Handles the dragging of bounds.
    /// </summary>
    public interface IBoundsDragHandle
    {
        /// <summary>
        /// The bounds being dragged.
        /// </summary>
        IRectangle Bounds { get; }

        /// <summary>
        /// Called once before any HandleBoundsMove call.
        /// </summary>
        void InitializeBoundsDrag([NotNull] IInputModeContext inputModeContext);

        /// <summary>
        /// Always receives the bounds the drag started from, not the previous step's bounds.
        /// </summary>
        bool HandleBoundsMove([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

        /// <summary>
        /// Ends the drag without applying it. The handler is expected to restore originalBounds.
        /// </summary>
        void CancelBoundsDrag([NotNull] IInputModeContext inputModeContext, RectD originalBounds);

        /// <summary>
        /// Ends the drag and applies newBounds.
        /// </summary>
        void BoundsDragFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
    }

    /// <summary>
    /// Provides handles for handle positions.
    /// </summary>
    public interface IHandleProvider
    {
        HandlePositions GetHandlePositions(IInputModeContext inputModeContext);

        /// <summary>
        /// Returns a handle for a position reported by GetHandlePositions. It is never null.
        /// </summary>
        [NotNull]
        IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position);
    }

    /// <summary>
    /// A drag handler whose position can be set.
    /// </summary>
    public interface IPositionHandle : IDragHandler
    {
        /// <summary>
        /// Moves the handle directly, outside the drag sequence.
        /// </summary>
        void SetPosition(PointD location);
    }

    /// <summary>
    /// Provides size constraints for items.
    /// </summary>
    public interface ISizeConstraintProvider<T>
    {
        SizeD GetMinimumSize(T item);

        SizeD GetMaximumSize(T item);

        RectD GetMinimumEnclosedArea(T item);
    }

    /// <summary>
    /// Provides a collection of handles.
    /// </summary>
    public interface IHandleCollectionProvider
    {
        /// <summary>
        /// Returns a collection, possibly empty, but never null.
        /// </summary>
        [NotNull]
        ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
    }

    /// <summary>
    /// An input mode that can be installed into and removed from a context.
    /// </summary>
    public interface IInputMode
    {
        /// <summary>
        /// Install and Uninstall come in pairs for the same context.
        /// </summary>
        void Install([NotNull] IInputModeContext context);

        /// <summary>
        /// Returns false when the mode refuses to stop.
        /// </summary>
        bool Stop();

        void Cancel();

        void Uninstall([NotNull] IInputModeContext context);
    }

    /// <summary>
    /// Snaps points of items to a grid.
    /// </summary>
    public interface IGridSnapper<T>
    {
        double HorizontalGridWidth { get; }

        double VerticalGridWidth { get; }

        PointD GridOrigin { get; }

        /// <summary>
        /// Changes point in place. The policies are set separately per axis, so NoSnapping on one
        /// axis leaves that coordinate as it is.
        /// </summary>
        bool SnapToGrid([NotNull] IInputModeContext context, T item, [NotNull] IPositionable point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
    }

    /// <summary>
    /// Decides whether an event is accepted.
    /// </summary>
    public interface IEventFilter
    {
        /// <summary>
        /// Returns true when the event is accepted.
        /// </summary>
        bool Accepts(object eventSource, EventArgs eventArg);
    }
}
