/*
 * Shared contracts and enumerations for canvas input and model handling. Input modes are installed
 * into and uninstalled from an IInputModeContext, which exposes the canvas and any parent mode.
 * Handles come from IHandleProvider or IHandleSource and describe themselves with a packed
 * HandleType bit field. Grid snapping takes a separate SnapPolicy for each axis. The model
 * contracts cover selection tracking with change events, registration of canvas objects during
 * installation, and maps whose entries can be removed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Answers three independent size questions for one item: a smallest size, a largest size, and
    /// an area the item must keep enclosed.
    /// </summary>
    public interface IItemSizeProvider<T>
    {
        SizeD GetMinimumSize(T item);
        SizeD GetMaximumSize(T item);
        RectD GetMinimumEnclosedArea(T item);
    }


    public interface IInputMode
    {
        /// <summary>
        /// Install and Uninstall each receive a non-null context. Stop reports its outcome as a
        /// bool, while Cancel returns nothing.
        /// </summary>
        void Install([NotNull] IInputModeContext context);
        bool Stop();
        void Cancel();
        void Uninstall([NotNull] IInputModeContext context);
    }

    /// <summary>
    /// SnappedXY is SnappedX | SnappedY, so 0x1 | 0x2 = 0x3. NotSnapped is 0, so test it with
    /// equality; HasFlag(NotSnapped) is true for every value.
    /// </summary>
    [Flags]
    public enum SnapResult
    {
        SnappedX = 0x1,
        SnappedY = 0x2,
        SnappedXY = 0x3,
        NotSnapped = 0x0
    }

    public enum DoubleClickMode
    {
        DoubleClickOnly = 0,
        InitialSingleAndDoubleClick = 1,
        BothSingleClicksAndDoubleClick = 2
    }

    /// <summary>
    /// Packs three fields into one value: the handle kind in the low byte (TypeMask), a variant in
    /// bits 8 and 9 (VariantMask), and offset directions in the high nibble (OffsetMask). For
    /// example, Resize | Variant3 | OffsetNorth = 0x02 | 0x200 | 0x1000 = 0x1202.
    /// </summary>
    [Flags]
    public enum HandleType
    {
        Invisible = 0,
        Default = 0x01,
        Resize = 0x02,
        Rotate = 0x04,
        Move = 0x08,
        Shear = 0x10,
        Warp = 0x20,
        TypeMask = 0xFF,
        /// <summary>
        /// Variant1 is 0, and Variant4 equals VariantMask. To read the variant, mask first and then
        /// compare: (value &amp; VariantMask) == Variant3.
        /// </summary>
        Variant1 = 0x0,
        Variant2 = 0x100,
        Variant3 = 0x200,
        Variant4 = 0x300,
        VariantMask = 0x300,
        OffsetNorth = 0x1000,
        OffsetEast = 0x2000,
        OffsetSouth = 0x4000,
        OffsetWest = 0x8000,
        OffsetMask = 0xF000
    }

    public interface IHandleProvider
    {
        HandlePositions GetHandlePositions(IInputModeContext inputModeContext);
        [NotNull]
        IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position);
    }

    public enum DoubleTapMode
    {
        DoubleTapOnly = 0,
        InitialSingleAndDoubleTap = 1,
        BothSingleTapsAndDoubleTap = 2
    }

    public enum KeyEventKind
    {
        None = 0,
        Pressed = 1,
        Typed = 2,
        Released = 3
    }

    /// <summary>
    /// These numbers do not line up with MouseEventKind (Down is 2 here, Pressed is 3 there), so a
    /// cast between the two enums gives a different kind.
    /// </summary>
    public enum PointerEventKind
    {
        None = 0,
        Moved = 1,
        Down = 2,
        Up = 3,
        Entered = 4,
        Exited = 5,
        Tapped = 6,
        LongPress = 7,
        LostCapture = 8
    }

    public delegate void PointerEventHandler(object sender, MouseInputEventArgs me);

    public interface IEventFilter
    {
        /// <summary>
        /// Has the same signature as the EventFilterPredicate delegate below, so either form can
        /// wrap the other.
        /// </summary>
        bool Filter(object eventSource, EventArgs eventArg);
    }


    public interface IHandleSource
    {
        [NotNull]
        ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
    }

    public enum SnapPolicy
    {
        NoSnapping = 0, // Do not snap to this direction.
        ToNearest = 1, // Snap to nearest grid point in this direction.
        ToGreater = 2, // Snap to closest grid point greater than current value in this direction.
        ToSmaller = 3  // Snap to closest grid point smaller than current value in this direction.
    }

    public enum MouseEventKind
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
        LostCapture = 9
    }

    public interface IGridSnapper<T>
    {
        double HorizontalGridWidth { get; }
        double VerticalGridWidth { get; }
        PointD GridOrigin { get; }
        /// <summary>
        /// Gets a separate policy for x and for y, and changes the passed mutable point in place
        /// rather than returning a new one.
        /// </summary>
        bool SnapToGrid([NotNull] IInputModeContext context, T item, [NotNull] IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
    }


    public interface IInputModeContext : ILookupSource
    {
        [CanBeNull]
        CanvasControl CanvasControl { get; }
        [CanBeNull]
        IInputMode ParentInputMode { get; }
    }


    public interface IHandle : IDragGesture
    {
        HandleType Type { get; }
        [NotNull]
        Cursor Cursor { get; }
    }

    public delegate bool EventFilterPredicate(object eventSource, EventArgs eventArg);


}

namespace zaldaNia.Canvas.Model
{



    public interface IRemovableMap<K, V>
    {
        V this[K key] { get; set; }
        /// <summary>
        /// Removes the entry for a key. The indexer setter only writes a value, so removal goes
        /// through this method.
        /// </summary>
        void RemoveValue(K key);
    }

    public delegate V KeyValueMapper<K, V>(K key);


    public interface ICanvasInstallContext : ILookupSource
    {
        [NotNull]
        CanvasControl Canvas { get; }
        [NotNull]
        ICanvasObjectGroup CanvasObjectGroup { get; }
        /// <summary>
        /// Lets an installer add a CanvasObject while it installs an item, next to the required
        /// Canvas and CanvasObjectGroup.
        /// </summary>
        void RegisterCanvasObject(CanvasObject canvasObject);
    }


    public delegate void SelectionChangedHandler<T>(object source, ItemEventArgs<T> evt);



    public interface ICanvasObjectInstaller<T>
    {
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        void Install(ICanvasInstallContext context, T item);
    }

    /// <summary>
    /// Enumerates the selected items. SetSelected uses a bool to select or deselect, and the two
    /// events report each item that changes.
    /// </summary>
    public interface ISelectionModel<T> : IEnumerable<T>
    {
        bool IsSelected(T o);
        void SetSelected(T o, bool selected);
        int Count { get; }
        event SelectionChangedHandler<T> ItemSelected;
        event SelectionChangedHandler<T> ItemDeselected;
        void Clear();
    }

    public enum BridgeOrientationPolicy
    {
        HorizontalBridgesVertical = 0,
        VerticalBridgesHorizontal = 1,
        MoreHorizontalBridgesLessHorizontal = 2,
        MoreVerticalBridgesLessVertical = 3
    }

    public interface ICanvasObjectGroupProvider<T>
    {
        ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
    }
}
