/*
 * Declares the layout-side contracts: an ILayoutAlgorithm checked with CanLayout and run with
 * DoLayout, a delegating variant that wraps a core algorithm, and node, edge and label geometry.
 * It also declares label models and a layout provider that looks up these geometries for each
 * graph object.
 */
namespace zaldaNia.jalsaTro.Layout
{
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;

    /// <summary>
    /// The wrapped CoreLayouter is itself an ILayoutAlgorithm and can be replaced through its
    /// setter.
    /// </summary>
    public interface IDelegatingLayouter : ILayoutAlgorithm
    {
        ILayoutAlgorithm CoreLayouter { get; set; }
    }

    public interface ICandidateScorer
    {
        double Score(LabelCandidate candidate);
    }

    /// <summary>
    /// CalculateLabelBox turns a model parameter into an oriented box for the given edge and
    /// end-node layouts. FindBestParameter goes the other way, from a box to a parameter, and
    /// DefaultParameter supplies a parameter without needing a box.
    /// </summary>
    public interface IEdgeLabelModel
    {
        object DefaultParameter { get; }
        OrientedRectangle CalculateLabelBox(LabelSize labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);
        ItemList CalculateLabelPosition(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
        object FindBestParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
    }

    public interface IPositionCalculator
    {
        PointD CalculatePosition(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
    }

    public interface INodeLabelLayout : ILabelGeometry
    {
        INodeLabelModel LabelModel { get; }
    }

    public interface IEdgeLabelLayout : ILabelGeometry
    {
        IEdgeLabelModel LabelModel { get; }
        LabelOwner Owner { get; }
    }

    public interface ILabelGeometry
    {
        BoundingRectangle Box { get; }
        OrientedRectangle OrientedBox { get; }
        object Tag { get; set; }
    }

    /// <summary>
    /// Position and size are read-only properties, so changes go through SetLocation and SetSize.
    /// </summary>
    public interface INodeLayout
    {
        double X { get; }
        double Y { get; }
        double Width { get; }
        double Height { get; }
        void SetLocation(double x, double y);
        void SetSize(double width, double height);
    }

    public interface INodeLabelModel
    {
        object DefaultParameter { get; }
        OrientedRectangle CalculateLabelBox(LabelSize labelSize, INodeLayout nodeLayout, object param);
        ItemList CalculateLabelPosition(INodeLabelLayout nl, INodeLayout nodeLayout);
        object FindBestParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout);
    }

    public interface ILayoutAlgorithm
    {
        bool CanLayout(LayoutGraph graph);
        void DoLayout(LayoutGraph graph);
    }

    public interface ILayoutProvider
    {
        INodeLayout GetNodeLayout(object node);
        IEdgeLayout GetEdgeLayout(object edge);
        INodeLabelLayout[] GetNodeLabelLayouts(object node);
        IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);
        zaldaNia.jalsaTro.Util.Geom.Rectangle GetGraphBounds();
    }

    /// <summary>
    /// The indexed points are kept apart from SourcePoint and TargetPoint, which are read and set
    /// through their own properties.
    /// </summary>
    public interface IEdgeLayout
    {
        int PointCount();
        PointD GetPoint(int index);
        void SetPoint(int index, double x, double y);
        void AddPoint(double x, double y);
        void ClearPoints();
        PointD SourcePoint { get; set; }
        PointD TargetPoint { get; set; }
    }
}
