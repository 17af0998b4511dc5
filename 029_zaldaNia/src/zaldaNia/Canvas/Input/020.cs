using System;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// The kinds of pointer actions.
    /// </summary>
    public enum PointerAction
    {
        /// <summary>
        /// Zero means that no action took place.
        /// </summary>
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

    /// <summary>
    /// The axes along which a point has been snapped.
    /// </summary>
    [Flags]
    public enum SnapResult
    {
        /// <summary>
        /// The flags combine, so SnappedX | SnappedY equals SnappedXY, which is 3.
        /// </summary>
        SnappedX = 1,
        SnappedY = 2,
        SnappedXY = 3,
        NotSnapped = 0,
    }

    /// <summary>
    /// How a coordinate is snapped to the grid.
    /// </summary>
    public enum SnapPolicy
    {
        /// <summary>
        /// Zero leaves the coordinate unchanged.
        /// </summary>
        NoSnapping = 0,
        ToNearest = 1,
        ToGreater = 2,
        ToSmaller = 3,
    }

    /// <summary>
    /// The type, variant and offset of a handle.
    /// </summary>
    [Flags]
    public enum HandleType
    {
        /// <summary>
        /// Bits 0 to 7 hold the type, bits 8 and 9 the variant, and bits 12 to 15 the offset. Mask
        /// before comparing. For example, Resize | Variant2 | OffsetNorth is 2 + 256 + 4096 = 4354,
        /// and 4354 &amp; TypeMask gives 2, which is Resize.
        /// </summary>
        Invisible = 0,
        Default = 1,
        Resize = 2,
        Rotate = 4,
        Move = 8,
        Shear = 16,
        Warp = 32,
        TypeMask = 255,
        /// <summary>
        /// Variant1 is 0, so it can only be detected as (value &amp; VariantMask) == 0, never with
        /// HasFlag.
        /// </summary>
        Variant1 = 0,
        Variant2 = 256,
        Variant3 = 512,
        Variant4 = 768,
        VariantMask = 768,
        OffsetNorth = 4096,
        OffsetEast = 8192,
        OffsetSouth = 16384,
        OffsetWest = 32768,
        OffsetMask = 61440,
    }

    /// <summary>
    /// How single and double taps are reported.
    /// </summary>
    public enum TapGestureMode
    {
        /// <summary>
        /// Zero is the default and reports only double taps.
        /// </summary>
        DoubleTapOnly = 0,
        InitialSingleAndDoubleTap = 1,
        BothSingleTapsAndDoubleTap = 2,
    }

    /// <summary>
    /// The kinds of pointer input.
    /// </summary>
    [Flags]
    public enum PointerInputKinds
    {
        /// <summary>
        /// A flag set. Always equals Mouse | Touch, which is 3.
        /// </summary>
        Never = 0,
        Mouse = 1,
        Touch = 2,
        Always = 3,
    }

    /// <summary>
    /// The kinds of mouse events.
    /// </summary>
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
        LostCapture = 9,
    }

    /// <summary>
    /// How single and double clicks are reported.
    /// </summary>
    public enum ClickGestureMode
    {
        /// <summary>
        /// Zero is the default and reports only double clicks.
        /// </summary>
        DoubleClickOnly = 0,
        InitialSingleAndDoubleClick = 1,
        BothSingleClicksAndDoubleClick = 2,
    }
}
