/*
 * Declares the contracts, flag sets and event signatures for canvas input. Handlers get an
 * IInputModeContext, which exposes the canvas and the parent input mode and also answers type
 * lookups. Drag and resize work is split into an initialize step, repeated handle calls, a cancel
 * step and a finished step. Each step gets the context plus the starting geometry, so an
 * implementation can compare new values against the original without keeping its own copy. IHandle
 * and IPositionHandle both build on IDragHandle, while IHandleProvider and IHandlePositionProvider
 * hand out handles per context.
 */
namespace zaldaNia.Canvas.Input
{
    public interface IHandleProvider
    {
        /// <summary>
        /// Declared not null, so callers can enumerate the result without a null check, and an
        /// empty collection is how a provider reports that it has no handles.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
    }

    [System.Flags]
    public enum SnapState
    {
        SnappedX = 1,
        SnappedY = 2,
        /// <summary>
        /// SnappedXY is 3, the bitwise OR of SnappedX (1) and SnappedY (2), so HasFlag(SnappedX) is
        /// true for both SnappedX and SnappedXY.
        /// </summary>
        SnappedXY = 3,
        /// <summary>
        /// NotSnapped is 0 and so cannot be tested with HasFlag, because HasFlag(NotSnapped)
        /// returns true for every value; compare with == instead.
        /// </summary>
        NotSnapped = 0,
    }

    public interface IInputModeContext : zaldaNia.Support.ITypeLookup
    {
        /// <summary>
        /// Both properties may be null, so code using a context has to check them; other services
        /// are reached through the inherited type lookup.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        CanvasControl CanvasControl { get; }

        [zaldaNia.Support.Annotations.CanBeNull]
        IInputMode ParentInputMode { get; }
    }

    public interface ISnapGrid<T>
    {
        double HorizontalGridWidth { get; }
        double VerticalGridWidth { get; }
        zaldaNia.Canvas.Geometry.Structs.PointD GridOrigin { get; }
        /// <summary>
        /// The point is mutable, which lets an implementation move it in place, and x and y get
        /// separate policies; the per-axis spacing and the origin describe the grid.
        /// </summary>
        bool SnapToGrid([zaldaNia.Support.Annotations.NotNull] IInputModeContext context, T item, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Geometry.IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
    }

    public delegate void InputModeEventHandler(object sender, InputEventArgs args);

    [System.Flags]
    public enum DeviceTypes
    {
        Never = 0,
        Mouse = 1,
        Touch = 2,
        /// <summary>
        /// Always is 3, which is Mouse (1) OR Touch (2); Never is 0 and sets no device bit.
        /// </summary>
        Always = 3,
    }

    public interface IEventFilter
    {
        bool Accepts(object eventSource, System.EventArgs eventArg);
    }

    public interface IResizeHandler
    {
        zaldaNia.Canvas.Geometry.IRectangle Bounds { get; }
        void InitializeResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext);
        /// <summary>
        /// Every step after InitializeResize receives the original bounds, so a cancel can restore
        /// them and each HandleResize can work from the start rather than from the previous call.
        /// </summary>
        bool HandleResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds);
        void CancelResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds);
        void ResizeFinished([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds);
    }

    public enum KeyEventType
    {
        None = 0,
        Pressed = 1,
        Typed = 2,
        Released = 3,
    }

    public enum SnapPolicy
    {
        NoSnapping = 0,
        ToNearest = 1,
        ToGreater = 2,
        ToSmaller = 3,
    }

    public interface IHandle : IDragHandle
    {
        HandleType Type { get; }

        [zaldaNia.Support.Annotations.NotNull]
        System.Windows.Input.Cursor Cursor { get; }
    }

    public interface IPositionHandle : IDragHandle
    {
        void SetPosition(zaldaNia.Canvas.Geometry.Structs.PointD location);
    }

    public enum ClickMode
    {
        DoubleClickOnly = 0,
        InitialSingleAndDoubleClick = 1,
        BothSingleClicksAndDoubleClick = 2,
    }

    public interface IDragHandle
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Geometry.IPoint Location { get; }
        void InitializeDrag([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext);
        /// <summary>
        /// As with resizing, the original location comes with every move, cancel and finish, so the
        /// offset from the start can be computed on any call.
        /// </summary>
        bool HandleMove([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);
        void CancelDrag([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation);
        void DragFinished([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);
    }

    public enum MouseEventType
    {
        None = 0,
        Moved = 1,
        Dragged = 2,
        Pressed = 3,
        Released = 4,
        Entered = 5,
        Exited = 6,
        WheelTurned = 7,
        Clicked = 8,
        LostCapture = 9,
    }

    /// <summary>
    /// IEventFilter.Accepts and this delegate take the same parameters and both return bool, so
    /// either can wrap the other.
    /// </summary>
    public delegate bool EventFilter(object eventSource, System.EventArgs eventArg);

    public interface IMinimumSizeProvider<T>
    {
        /// <summary>
        /// The three methods give size limits and a minimum enclosed rectangle for each item of
        /// type T.
        /// </summary>
        zaldaNia.Canvas.Geometry.Structs.SizeD GetMinimumSize(T item);
        zaldaNia.Canvas.Geometry.Structs.SizeD GetMaximumSize(T item);
        zaldaNia.Canvas.Geometry.Structs.RectD GetMinimumEnclosedArea(T item);
    }

    public interface IControllableInputMode : IInputMode
    {
        bool Enabled { get; set; }
        [zaldaNia.Support.Annotations.CanBeNull]
        System.Windows.Input.Cursor PreferredCursor { get; }
        /// <summary>
        /// Controller is write-only, so a mode can be given its controller, but callers cannot read
        /// it back through this interface.
        /// </summary>
        InputModeController Controller { set; }
    }

    public interface IInputMode
    {
        void Install([zaldaNia.Support.Annotations.NotNull] IInputModeContext context);
        /// <summary>
        /// Stop and Uninstall take no context, so a mode that needs the context later has to keep
        /// the one it received in Install or UpdateContext.
        /// </summary>
        bool Stop();
        void Uninstall();
        void UpdateContext([zaldaNia.Support.Annotations.NotNull] IInputModeContext context);
    }

    public enum GestureEventType
    {
        None = 0,
        Moved = 1,
        Down = 2,
        Up = 3,
        Entered = 4,
        Exited = 5,
        Tapped = 6,
        LongPress = 7,
        LostCapture = 8,
    }

    public delegate void GestureEventHandler(object sender, GestureEventArgs te);

    public interface IHandlePositionProvider
    {
        /// <summary>
        /// The positions come from GetHandlePositions, and GetHandle is then asked for a single
        /// position and must return a non-null handle.
        /// </summary>
        HandlePositions GetHandlePositions(IInputModeContext inputModeContext);
        [zaldaNia.Support.Annotations.NotNull]
        IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position);
    }

    public delegate void MouseInputEventHandler(object sender, MouseInputEventArgs me);
}
