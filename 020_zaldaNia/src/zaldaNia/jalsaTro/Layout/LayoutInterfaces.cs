/*
 * Layout-wide contracts and option enums: layouters and wrappers around a core layouter, label
 * layouts whose models map a size and a parameter to an oriented box and back, views of node and
 * edge geometry, and candidate scoring. Many enums are bit flags whose named masks are unions of
 * single bits. The second namespace declares ILayouter, which RadialZoomLayouter implements.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Transformer;

namespace zaldaNia.jalsaTro.Layout
{
  public interface IWrappingLayouter : ILayouter
  {
    ILayouter CoreLayouter { get; set; }
  }

  public interface ILabelLayout
  {
    BoundingRect Box { get; }
    OrientedRectangle OrientedBox { get; }
    object Tag { get; set; }
  }

  public interface INodeLabelLayout : ILabelLayout
  {
    INodeLabelModel LabelModel { get; }
  }

  public interface IEdgeLabelLayout : ILabelLayout
  {
    IEdgeLabelModel LabelModel { get; }
    LabelLayout Label { get; }
  }

  public interface INodeLabelModel
  {
    object DefaultParameter { get; }
    OrientedRectangle CalculateLabelBounds(LabelSize labelSize, INodeLayout nodeLayout, object param);
    EdgeList GetCandidates(INodeLabelLayout nl, INodeLayout nodeLayout);
    object CreateModelParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout);
  }

  public interface IEdgeLabelModel
  {
    object DefaultParameter { get; }
    OrientedRectangle CalculateLabelBounds(LabelSize labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);
    EdgeList GetCandidates(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
    object CreateModelParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
  }

  public interface IOffsetPointCalculator
  {
    Point2D ComputeOffsetPoint(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
  }

  public interface IEdgeLayout
  {
    int PointCount();
    Point2D GetPoint(int index);
    void SetPoint(int index, double x, double y);
    void AddPoint(double x, double y);
    void ClearPoints();
    Point2D SourcePoint { get; set; }
    Point2D TargetPoint { get; set; }
  }

  public interface INodeLayout
  {
    double X { get; }
    double Y { get; }
    double Width { get; }
    double Height { get; }
    void SetLocation(double x, double y);
    void SetSize(double width, double height);
  }

  public interface IGraphLayoutAccess
  {
    INodeLayout GetNodeLayout(object node);
    IEdgeLayout GetEdgeLayout(object edge);
    INodeLabelLayout[] GetNodeLabels(object node);
    IEdgeLabelLayout[] GetEdgeLabels(object edge);
    zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox();
  }

  public interface ICandidateScorer
  {
    double Score(Candidate candidate);
  }

  public enum FlowDirection : sbyte
  {
    /// <summary>
    /// Declared order differs from numeric order: BottomToTop is 2 and RightToLeft is 3.
    /// FlowDirections uses other values for the same names, so a cast does not keep the direction.
    /// For example, LeftToRight (1) cast to FlowDirections gives TopToBottom.
    /// </summary>
    TopToBottom = 0,
    LeftToRight = 1,
    RightToLeft = 3,
    BottomToTop = 2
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
    /// <summary>
    /// TwoPos 18 is Head (2) plus Tail (16), and SixPos 63 covers the six bits 1 through 32.
    /// ThreeCenter 448 is Scenter, Center and Tcenter (64 + 128 + 256), and Centered is an alias of
    /// Center.
    /// </summary>
    TwoPos = 18,
    Centered = 128,
    SixPos = 63,
    ThreeCenter = 448
  }

  [Flags]
  public enum FlowDirections : int
  {
    None = 0,
    TopToBottom = 1,
    RightToLeft = 2,
    BottomToTop = 4,
    LeftToRight = 8
  }

  [Flags]
  public enum SemiLabelMode : sbyte
  {
    /// <summary>
    /// None is 1 rather than 0, so the zero default of a field of this type matches no named
    /// member.
    /// </summary>
    None = 1,
    Semi = 2
  }

  public enum CornerStyle : sbyte
  {
    Orthogonal = 0,
    Rounded = 1
  }

  public enum LabelAnchor : sbyte
  {
    Center = 1,
    UpperLeft = 2
  }

  public enum LabelSideMode : sbyte
  {
    Center = 0,
    Side = 1,
    SingleSide = 2
  }

  public enum TextAlignment : int
  {
    Leading = 1,
    Trailing = 2,
    Justified = 3,
    Center = 4
  }

  public enum Direction : sbyte
  {
    Up = 2,
    Down = 0,
    Left = 3,
    Right = 1,
    None = -1
  }

  public enum CompassDirection : sbyte
  {
    Any = 0,
    North = 1,
    South = 2,
    East = 4,
    West = 8
  }

  public enum GroupFilter : sbyte
  {
    IgnoreGroups = 0,
    OnlyGroups = 1,
    Mixed = 2
  }

  /// <summary>
  /// The names and values are the same as in LabelPlacement, including the TwoPos, SixPos and
  /// ThreeCenter unions.
  /// </summary>
  [Flags]
  public enum LabelSpot : int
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
    ThreeCenter = 448
  }

  [Flags]
  public enum NodePackingStyle : sbyte
  {
    /// <summary>
    /// Values 0 to 7 are plain numbers inside the low five bits covered by Mask (31), not
    /// independent flags. ModifierAsIs (32) and ModifierNoOverlap (64) lie above Mask and can be
    /// OR-ed onto a style. For example, Rows | ModifierNoOverlap is 65, and 65 &amp; Mask gives
    /// back 1.
    /// </summary>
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

  public enum LabelSide : sbyte
  {
    Center = 0,
    Side = 1
  }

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
    /// <summary>
    /// SandwichMask 33 is North plus South, and SidesMask 57 is North, East, West and South.
    /// CornerMask 198 is the four diagonals (2 + 4 + 64 + 128), and EightPosMask 255 is all eight
    /// compass bits. InternalMask 130816 is Center through BottomRight, the bits 256 to 65536.
    /// </summary>
    SandwichMask = 33,
    InternalMask = 130816,
    SidesMask = 57,
    CornerMask = 198,
    EightPosMask = 255
  }

  [Flags]
  public enum PositionMode : sbyte
  {
    Absolute = 1,
    RelativeToEdgeFlow = 2
  }

  [Flags]
  public enum RotationDirection : sbyte
  {
    Clockwise = 1,
    CounterClockwise = 2
  }

  [Flags]
  public enum PreferredPlacement : sbyte
  {
    AtSource = 1,
    AtTarget = 2,
    AtCenter = 4,
    /// <summary>
    /// AlongEdgeMask 7 covers AtSource, AtTarget and AtCenter, and OnSideOfEdgeMask 56 covers
    /// OnEdge, LeftOfEdge and RightOfEdge. Anywhere is 0, so masking it with either mask leaves
    /// nothing.
    /// </summary>
    AlongEdgeMask = 7,
    OnEdge = 8,
    LeftOfEdge = 16,
    RightOfEdge = 32,
    OnSideOfEdgeMask = 56,
    Anywhere = 0
  }

  [Flags]
  public enum OrientationMode : sbyte
  {
    RelativeToEdgeFlow = 1,
    AbsoluteWithLeftInNorth = 2,
    AbsoluteWithRightInNorth = 4
  }

  public enum AnchorSpot : sbyte
  {
    Center = 0,
    Tail = 1,
    Head = 2,
    Left = 3,
    Right = 4
  }
}

namespace zaldaNia.jalsaTro.Layout.Transformer
{
  public interface ILayouter
  {
    bool CanLayout(LayoutGraph graph);
    void DoLayout(LayoutGraph graph);
  }
}
