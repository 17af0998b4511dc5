/*
 * Defines the enums shared by the layout code: plain choice enums and [Flags] sets, several of
 * which add named masks or composite members built from their single-bit values.
 */
namespace zaldaNia.jalsaTro.Layout
{
    using System;

    /// <summary>
    /// Declaration order differs from numeric order, since BottomToTop is 2 and RightToLeft is 3,
    /// which matters wherever these values are cast to or from int.
    /// </summary>
    public enum FlowDirection : sbyte
    {
        TopToBottom = 0,
        LeftToRight = 1,
        RightToLeft = 3,
        BottomToTop = 2,
    }

    [Flags]
    public enum LabelDistanceMode : sbyte
    {
        Absolute = 1,
        RelativeToEdgeFlow = 2,
    }

    /// <summary>
    /// Any (255) sets all eight bits, from North (1) through RightInFlow (128).
    /// </summary>
    [Flags]
    public enum PortSide : int
    {
        North = 1,
        East = 4,
        West = 8,
        South = 2,
        WithTheFlow = 16,
        AgainstTheFlow = 32,
        LeftInFlow = 64,
        RightInFlow = 128,
        Any = 255,
    }

    /// <summary>
    /// Only the bits above Mask (31) combine as flags, because the low five bits hold a single
    /// style number from 0 to 7; for example, PackedCircle | ModifierNoOverlap is 70, and 70 &amp;
    /// Mask gives back 6.
    /// </summary>
    [Flags]
    public enum ArrangementStyle : sbyte
    {
        None = 0,
        Rows = 1,
        SingleRow = 2,
        SingleColumn = 3,
        PackedRectangle = 4,
        PackedCompactRectangle = 5,
        PackedCircle = 6,
        PackedCompactCircle = 7,
        Mask = 31,
        ModifierAsIs = 32,
        ModifierNoOverlap = 64,
    }

    [Flags]
    public enum RotationDirection : sbyte
    {
        Clockwise = 1,
        CounterClockwise = 2,
    }

    public enum EdgeStyle : sbyte
    {
        Orthogonal = 0,
        Rounded = 1,
    }

    /// <summary>
    /// TwoPos is Head | Tail (2 + 16), SixPos sets the six bits 1 through 32, ThreeCenter is 64 +
    /// 128 + 256, and Centered is an alias of Center.
    /// </summary>
    [Flags]
    public enum LabelAnchor : int
    {
        Shead = 1,
        Head = 2,
        Thead = 4,
        Stail = 8,
        Tail = 16,
        Ttail = 32,
        Scenter = 64,
        Center = 128,
        Tcenter = 256,
        TwoPos = 18,
        Centered = 128,
        SixPos = 63,
        ThreeCenter = 448,
    }

    /// <summary>
    /// SandwichMask is North | South (1 + 32), and SidesMask adds East and West (57). CornerMask
    /// holds the four diagonals (2 + 4 + 64 + 128 = 198), and EightPosMask covers bits 1 to 128.
    /// InternalMask covers Center through BottomRight (256 to 65536, which sum to 130816).
    /// </summary>
    [Flags]
    public enum CompassPosition : int
    {
        North = 1,
        NorthWest = 2,
        NorthEast = 4,
        East = 8,
        West = 16,
        South = 32,
        SouthWest = 64,
        SouthEast = 128,
        Center = 256,
        Bottom = 512,
        Top = 1024,
        Left = 2048,
        Right = 4096,
        TopLeft = 8192,
        TopRight = 16384,
        BottomLeft = 32768,
        BottomRight = 65536,
        SandwichMask = 33,
        InternalMask = 130816,
        SidesMask = 57,
        CornerMask = 198,
        EightPosMask = 255,
    }

    public enum AnchorKind : sbyte
    {
        Center = 1,
        UpperLeft = 2,
    }

    /// <summary>
    /// AlongEdgeMask (7) covers the three along-edge bits and OnSideOfEdgeMask (56) the three side
    /// bits; Anywhere is 0, so ANDing any value with it yields 0.
    /// </summary>
    [Flags]
    public enum EdgeLabelLocation : sbyte
    {
        AtSource = 1,
        AtTarget = 2,
        AtCenter = 4,
        AlongEdgeMask = 7,
        OnEdge = 8,
        LeftOfEdge = 16,
        RightOfEdge = 32,
        OnSideOfEdgeMask = 56,
        Anywhere = 0,
    }

    /// <summary>
    /// Unlike FlowDirection, these are single bits, and RightToLeft is 2 here rather than 3, so
    /// values do not carry over between the two enums by cast.
    /// </summary>
    [Flags]
    public enum FlowDirectionFlags : int
    {
        None = 0,
        TopToBottom = 1,
        RightToLeft = 2,
        BottomToTop = 4,
        LeftToRight = 8,
    }

    public enum TextAlignment : int
    {
        Leading = 1,
        Trailing = 2,
        Justified = 3,
        Center = 4,
    }

    public enum EdgeSide : sbyte
    {
        Center = 0,
        Side = 1,
    }

    [Flags]
    public enum OverlapMode : sbyte
    {
        None = 1,
        Semi = 2,
    }

    public enum GroupMode : sbyte
    {
        IgnoreGroups = 0,
        OnlyGroups = 1,
        Mixed = 2,
    }

    public enum AttachmentPoint : sbyte
    {
        Center = 0,
        Tail = 1,
        Head = 2,
        Left = 3,
        Right = 4,
    }

    public enum Direction : sbyte
    {
        Up = 2,
        Down = 0,
        Left = 3,
        Right = 1,
        None = -1,
    }

    [Flags]
    public enum EdgeLabelOrientation : sbyte
    {
        RelativeToEdgeFlow = 1,
        AbsoluteWithLeftInNorth = 2,
        AbsoluteWithRightInNorth = 4,
    }

    public enum CardinalDirection : sbyte
    {
        Any = 0,
        North = 1,
        South = 2,
        East = 4,
        West = 8,
    }

    public enum SideMode : sbyte
    {
        Center = 0,
        Side = 1,
        SingleSide = 2,
    }

    [Flags]
    public enum LabelPlacement : int
    {
        Shead = 1,
        Head = 2,
        Thead = 4,
        Stail = 8,
        Tail = 16,
        Ttail = 32,
        Scenter = 64,
        Center = 128,
        Tcenter = 256,
        TwoPos = 18,
        Centered = 128,
        SixPos = 63,
        ThreeCenter = 448,
    }
}
