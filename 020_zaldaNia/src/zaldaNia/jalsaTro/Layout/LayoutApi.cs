/*
 * Declares the layout layer's core contracts and option enums: ILayouter with CanLayout and
 * Layout, a wrapping layouter with a settable core, node and edge geometry, labels with their
 * models, per-graph layout data, port callbacks, and direction, side and position enums. Many
 * enums are bit flags whose mask members are unions of single-bit members, so a test such as
 * (value & Mask) != 0 checks a whole group at once. Enums based on sbyte cannot hold values above
 * 127.
 */
namespace zaldaNia.jalsaTro.Layout {
    public enum LabelSideMode : sbyte {
        Center,
        Side,
        SingleSide
    }

    public enum CornerStyle : sbyte {
        Orthogonal,
        Rounded
    }

    public enum GroupingMode : sbyte {
        IgnoreGroups,
        OnlyGroups,
        Mixed
    }

    /// <summary>
    /// The three members are single bits that can be combined; no member is 0, so the default value
    /// has no name.
    /// </summary>
    [System.Flags]
    public enum FlowRelativeOptions : sbyte {
        RelativeToEdgeFlow = 1,
        AbsoluteWithLeftInNorth = 2,
        AbsoluteWithRightInNorth = 4
    }

    /// <summary>
    /// RadialZoomTransformer answers CanLayout with true for any graph.
    /// </summary>
    public interface ILayouter {
        bool CanLayout(IGraph graph);

        void Layout(IGraph graph);
    }

    public interface IEdgeLabelLayout : zaldaNia.jalsaTro.Layout.ILabel {
        zaldaNia.jalsaTro.Layout.IEdgeLabelModel LabelModel {
            get;
        }

        zaldaNia.jalsaTro.Layout.LabelPlacementDescriptor LabelStyle {
            get;
        }
    }

    /// <summary>
    /// Center is 1 and UpperLeft takes the implicit 2, so the default 0 names no member.
    /// </summary>
    public enum ReferencePoint : sbyte {
        Center = 1,
        UpperLeft
    }

    /// <summary>
    /// RelativeToEdgeFlow takes the implicit value 2, so both members are distinct bits even though
    /// only Absolute is given a value.
    /// </summary>
    [System.Flags]
    public enum LabelPositionMode : sbyte {
        Absolute = 1,
        RelativeToEdgeFlow
    }

    /// <summary>
    /// CalculateOrientedBox maps a label size, the edge and end-node layouts and a model parameter
    /// to an OrientedRectangle. GetLabelParameter takes an OrientedRectangle and the same layouts
    /// and returns a parameter object. GetPlacements returns its result as an EdgeList.
    /// </summary>
    public interface IEdgeLabelModel {
        object DefaultParameter {
            get;
        }

        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateOrientedBox(zaldaNia.jalsaTro.Algorithms.Geometry.Size2D labelSize, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout, object param);

        zaldaNia.jalsaTro.Algorithms.EdgeList GetPlacements(zaldaNia.jalsaTro.Layout.IEdgeLabelLayout labelLayout, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout);

        object GetLabelParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout);
    }

    /// <summary>
    /// Same shape as IEdgeLabelModel, but only the owning node's layout is passed.
    /// </summary>
    public interface INodeLabelModel {
        object DefaultParameter {
            get;
        }

        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateOrientedBox(zaldaNia.jalsaTro.Algorithms.Geometry.Size2D labelSize, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout, object param);

        zaldaNia.jalsaTro.Algorithms.EdgeList GetPlacements(zaldaNia.jalsaTro.Layout.INodeLabelLayout nl, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout);

        object GetLabelParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout);
    }

    /// <summary>
    /// Nodes and edges are passed as plain objects, and label layouts come back as arrays.
    /// </summary>
    public interface ILayoutData {
        zaldaNia.jalsaTro.Layout.INodeLayout GetNodeLayout(object node);

        zaldaNia.jalsaTro.Layout.IEdgeLayout GetEdgeLayout(object edge);

        zaldaNia.jalsaTro.Layout.INodeLabelLayout[] GetNodeLabelLayouts(object node);

        zaldaNia.jalsaTro.Layout.IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);

        zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox();
    }

    /// <summary>
    /// Down through Left take 0 to 3 and None is -1, so the default value 0 is Down, not None.
    /// </summary>
    public enum CompassDirection : sbyte {
        Down,
        Right,
        Up,
        Left,
        None = -1
    }

    /// <summary>
    /// CoreLayouter has a setter, so the wrapped layouter can be replaced after construction.
    /// </summary>
    public interface IWrappingLayouter : zaldaNia.jalsaTro.Layout.ILayouter {
        zaldaNia.jalsaTro.Layout.ILayouter CoreLayouter {
            get;
            set;
        }
    }

    public interface INodeLabelLayout : zaldaNia.jalsaTro.Layout.ILabel {
        zaldaNia.jalsaTro.Layout.INodeLabelModel LabelModel {
            get;
        }
    }

    /// <summary>
    /// None is 0 and each direction is its own bit, so a value can hold several directions at once.
    /// </summary>
    [System.Flags]
    public enum FlowDirection : int {
        None = 0,
        TopToBottom = 1,
        RightToLeft = 2,
        BottomToTop = 4,
        LeftToRight = 8
    }

    /// <summary>
    /// AlongEdgeMask 7 is AtSource | AtTarget | AtCenter (1+2+4), and OnSideOfEdgeMask 56 is OnEdge
    /// | LeftOfEdge | RightOfEdge (8+16+32). Anywhere is 0, meaning no bit is set.
    /// </summary>
    [System.Flags]
    public enum PortLocationFlags : sbyte {
        AtSource = 1,
        AtTarget = 2,
        AtCenter = 4,
        AlongEdgeMask = 7,
        OnEdge = 8,
        LeftOfEdge = 16,
        RightOfEdge = 32,
        OnSideOfEdgeMask = 56,
        Anywhere = 0
    }

    /// <summary>
    /// SandwichMask 33 is North | South, and SidesMask 57 is North | East | West | South
    /// (1+8+16+32). CornerMask 198 holds the four diagonals (2+4+64+128), EightPosMask 255 holds
    /// all eight compass bits, and InternalMask 130816 holds Center through BottomRight (256 to
    /// 65536).
    /// </summary>
    [System.Flags]
    public enum CompassPosition : int {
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
        EightPosMask = 255
    }

    /// <summary>
    /// X, Y, Width and Height are read-only, so moving a node goes through SetLocation and resizing
    /// through SetSize.
    /// </summary>
    public interface INodeLayout {
        double X {
            get;
        }

        double Y {
            get;
        }

        double Width {
            get;
        }

        double Height {
            get;
        }

        void SetLocation(double x, double y);

        void SetSize(double width, double height);
    }

    [System.Flags]
    public enum RotationDirection : sbyte {
        Clockwise = 1,
        CounterClockwise = 2
    }

    public enum TextAlignment : int {
        Leading = 1,
        Trailing = 2,
        Justified = 3,
        Center = 4
    }

    /// <summary>
    /// TwoPos 18 is Head | Tail (2+16), and SixPos 63 covers the six bits Shead through Ttail.
    /// ThreeCenter 448 is Scenter | Center | Tcenter (64+128+256). Centered shares the value 128
    /// with Center, so the two cannot be told apart at runtime.
    /// </summary>
    [System.Flags]
    public enum PortPositionFlags : int {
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
        ThreeCenter = 448
    }

    /// <summary>
    /// Values are explicit and out of declaration order: Center 0, Tail 1, Head 2, Left 3, Right 4.
    /// </summary>
    public enum EdgeEndpoint : sbyte {
        Center,
        Left = 3,
        Right = 4,
        Head = 2,
        Tail = 1
    }

    /// <summary>
    /// The absolute sides take bits 1, 2, 4 and 8, with South 2 placed below East 4. The
    /// flow-relative sides take 16 to 128, and Any 255 sets all eight bits.
    /// </summary>
    [System.Flags]
    public enum FlowSide : int {
        North = 1,
        East = 4,
        West = 8,
        South = 2,
        WithTheFlow = 16,
        AgainstTheFlow = 32,
        LeftInFlow = 64,
        RightInFlow = 128,
        Any = 255
    }

    /// <summary>
    /// Semi takes the implicit value 2, and the default 0 names no member.
    /// </summary>
    [System.Flags]
    public enum OverlapLevel : sbyte {
        None = 1,
        Semi
    }

    public enum PlacementSide : sbyte {
        Center,
        Side
    }

    /// <summary>
    /// Numeric order is TopToBottom 0, LeftToRight 1, BottomToTop 2, RightToLeft 3, which differs
    /// from declaration order.
    /// </summary>
    public enum FlowOrientation : sbyte {
        TopToBottom,
        BottomToTop = 2,
        LeftToRight = 1,
        RightToLeft = 3
    }
    
    /// <summary>
    /// Tag is the only settable member.
    /// </summary>
    public interface ILabel {
        zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRectangle Box {
            get;
        }

        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox {
            get;
        }

        object Tag {
            get;
            set;
        }
    }

    /// <summary>
    /// Mirrors PortPositionFlags member for member with the same values, but the two are distinct
    /// types, so moving a value between them needs a cast.
    /// </summary>
    [System.Flags]
    public enum LabelPositionFlags : int {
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
        ThreeCenter = 448
    }

    /// <summary>
    /// Bends are addressed by int index for reading and rewriting and are appended with
    /// AddBendPoint. Apart from ClearBends, the interface has no way to remove a bend. The end
    /// points are separate properties.
    /// </summary>
    public interface IEdgeLayout {
        int GetPointCount();

        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GetBendPoint(int index);

        void SetBendPoint(int index, double x, double y);

        void AddBendPoint(double x, double y);

        void ClearBends();

        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D SourcePoint {
            get;
            set;
        }

        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D TargetPoint {
            get;
            set;
        }
    }

    /// <summary>
    /// Any is 0, and the sides reuse FlowSide's absolute bit values (North 1, South 2, East 4, West
    /// 8), although this enum is not marked as flags.
    /// </summary>
    public enum PortSide : sbyte {
        Any = 0,
        North = 1,
        East = 4,
        South = 2,
        West = 8
    }

    public interface ICandidateScorer {
        double Evaluate(zaldaNia.jalsaTro.Layout.PortCandidate candidate);
    }
    
    public interface IPortCalculator {
        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GetPortPoint(zaldaNia.jalsaTro.Layout.INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
    }

    /// <summary>
    /// Values 1 to 7 are an enumeration inside the low bits rather than independent flags: OR-ing
    /// Rows 1 and SingleRow 2 gives 3, which is SingleColumn. Mask 31 extracts the style, and
    /// ModifierAsIs 32 and ModifierNoOverlap 64 are true flags outside the mask. A further bit 128
    /// would not fit sbyte.
    /// </summary>
    [System.Flags]
    public enum ArrangementStyle : sbyte {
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
        ModifierNoOverlap = 64
    }
}
