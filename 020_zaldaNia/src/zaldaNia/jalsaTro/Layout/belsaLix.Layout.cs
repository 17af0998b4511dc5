namespace zaldaNia.jalsaTro.Layout {
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout;

    public interface ILayouterDecorator : zaldaNia.jalsaTro.Layout.ILayouter {
        zaldaNia.jalsaTro.Layout.ILayouter CoreLayouter {get;set;}
    }
    
    /// <summary>
    /// TwoPos, SixPos and ThreeCenter are unions of single bits. Centered is an alias of Center
    /// (both 128), so Enum.ToString may report either name.
    /// </summary>
    [System.FlagsAttribute()]
    public enum ArrowPlacement {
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
        /// 18 = Head (2) | Tail (16).
        /// </summary>
        TwoPos = 18, 
        Centered = 128, 
        /// <summary>
        /// 63 sets the six bits from Shead through Ttail.
        /// </summary>
        SixPos = 63, 
        /// <summary>
        /// 448 = Scenter | Center | Tcenter (64 + 128 + 256).
        /// </summary>
        ThreeCenter = 448,
    }

    public interface ILayouter {
		bool CanLayout(hmodqcphptl graph);

		void DoLayout(hmodqcphptl graph);
	}

	/// <summary>
	/// Flags used to define the preferred side at the node where the side is adjacent to the flow,
	/// i.e. in a top to bottom layout the one end of the edge should be on a top side, i.e., the north side.
	/// </summary>
	[System.FlagsAttribute()]
	public enum EdgeSideFlags {
		/// <summary>
		/// North, South, East and West use bits 1, 2, 4 and 8, with South as 2 despite the
		/// declaration order. The flow-relative flags take 16 through 128.
		/// </summary>
		North = 1, 
		East = 4, 
		West = 8, 
		South = 2, 
		WithTheFlow = 16, 
		AgainstTheFlow = 32, 
		LeftInFlow = 64, 
		RightInFlow = 128, 
		/// <summary>
		/// 255 sets all eight bits.
		/// </summary>
		Any = 255,
	}

	public interface ICandidateScorer {
		double Score(zaldaNia.jalsaTro.Layout.npmclartmficbg candidate);
	}

	/// <summary>
	/// This enum defines the location of sticky label positions, i.e., the positions where a label can be placed on a specific areas on a node or an edge.
	/// </summary>
	[System.FlagsAttribute()]
	public enum EdgeLabelPlacement : sbyte {
		/// <summary>
		/// The largest value, 56, still fits in sbyte.
		/// </summary>
		AtSource = 1, 
		AtTarget = 2, 
		AtCenter = 4, 
		/// <summary>
		/// 7 = AtSource | AtTarget | AtCenter. ANDing with it isolates the position along the edge.
		/// </summary>
		AlongEdgeMask = 7, 
		OnEdge = 8, 
		LeftOfEdge = 16, 
		RightOfEdge = 32, 
		/// <summary>
		/// 56 = OnEdge | LeftOfEdge | RightOfEdge.
		/// </summary>
		OnSideOfEdgeMask = 56, 
		/// <summary>
		/// Anywhere sets no bit, so HasFlag(Anywhere) is true for every value. Test it with
		/// equality instead.
		/// </summary>
		Anywhere = 0,
	}
	
	public enum EdgeStyle : sbyte
	{
		/// <summary>
		/// Constant value used to mark orthogonal edges.
		/// </summary>
		Orthogonal = 0, 
		/// <summary>
		/// Constant value used to mark rounded edges.
		/// </summary>
		Rounded = 1,
	}
	
	/// <summary>
	/// Modes to determine the distribution of several labels at an edge's side.
	/// </summary>
	public enum LabelSideMode : sbyte {
		Center = 0, 
		Side = 1, 
		SingleSide = 2,
	}

	/// <summary>
	/// Calculator for a point on the contour of the node.
	/// </summary>
	public interface IEdgeLabelPlacer {
		zaldaNia.jalsaTro.Algorithms.Geometry.nkipje CalculatePosition(zaldaNia.jalsaTro.Layout.INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}

	/// <summary>
	/// Carries the same values as ArrowPlacement, member by member, so both should change together.
	/// </summary>
	[System.FlagsAttribute()]
public enum EdgeArrowPlacement {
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

    public enum CardinalDirection : sbyte
    {
        /// <summary>
        /// Down, Right, Up and Left run 0 to 3, so adding 2 modulo 4 gives the opposite direction.
        /// None, at -1, lies outside that cycle.
        /// </summary>
        Up = 2, 
		Down = 0, 
		Left = 3, 
		Right = 1, 
		None = -1,
    }
    
	/// <summary>
	/// The direction of flow.
	/// </summary>
	public enum LayoutOrientation : sbyte {
		/// <summary>
		/// Each value equals the CardinalDirection of the flow: TopToBottom 0 and Down 0,
		/// LeftToRight 1 and Right 1, BottomToTop 2 and Up 2, RightToLeft 3 and Left 3. The
		/// opposite orientation is again the value plus 2 modulo 4.
		/// </summary>
		TopToBottom = 0, 
		LeftToRight = 1, 
		RightToLeft = 3, 
		BottomToTop = 2,
	}

	public enum LabelAnchor : sbyte
	{
		Center = 0, 
		Tail = 1, 
		Head = 2, 
		Left = 3, 
		Right = 4,
	}
	
	public interface INodeLabelModel {

		object DefaultParameter {get;}
		
		zaldaNia.jalsaTro.Algorithms.Geometry.qcsmqbniftscadjqno CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.gonaeofrrc labelSize, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout, object param);

        zaldaNia.jalsaTro.Algorithms.nasis GetLabelCandidates(zaldaNia.jalsaTro.Layout.INodeLabelLayout nl, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout);
        object GetParameter(zaldaNia.jalsaTro.Algorithms.Geometry.qcsmqbniftscadjqno labelBounds, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout);
	}

    /// <summary>
	/// Indicates a rotation direction.
	/// </summary>
	[System.FlagsAttribute()]
	public enum RotationDirection : sbyte
	{
		/// <summary>
		/// There is no zero member, so default(RotationDirection) is a value that names neither
		/// direction.
		/// </summary>
		Clockwise = 1, 
		CounterClockwise = 2,
	}
	[System.FlagsAttribute()]
	public enum CompassPosition {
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
		/// 33 = North | South.
		/// </summary>
		SandwichMask = 33, 
		/// <summary>
		/// 130816 sets every bit from Center (256) through BottomRight (65536).
		/// </summary>
		InternalMask = 130816, 
		/// <summary>
		/// 57 = North | East | West | South.
		/// </summary>
		SidesMask = 57, 
		/// <summary>
		/// 198 = NorthWest | NorthEast | SouthWest | SouthEast.
		/// </summary>
		CornerMask = 198, 
		/// <summary>
		/// 255 = SidesMask | CornerMask (57 + 198), and the two masks share no bit.
		/// </summary>
		EightPosMask = 255,
	}
	
	/// <summary>
	/// Interface for a label.
	/// </summary>
	public interface ILayoutBounds {
        zaldaNia.jalsaTro.Algorithms.Geometry.agcmrpstnj Box {get;}
        zaldaNia.jalsaTro.Algorithms.Geometry.qcsmqbniftscadjqno OrientedBox {get;}

		/// <summary>
		/// Returns the user data that is associated with this label.
		/// </summary>
        object UserData { get; set;}
	}

	[System.FlagsAttribute()]
	public enum AngleReference : sbyte {
		/// <summary>
		/// There is no zero member, so an unset field holds a value that names no reference.
		/// </summary>
		RelativeToEdgeFlow = 1,
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4,
	}

	[System.FlagsAttribute()]
	public enum ContinuityMode : sbyte {
		/// <summary>
		/// None is 1, not 0, so default(ContinuityMode) is not None.
		/// </summary>
		None = 1,
		Semi = 2,
	}

	public enum TextAlignment : int {
		/// <summary>
		/// Values start at 1, so the default value 0 names no alignment.
		/// </summary>
		Leading = 1,
		Trailing = 2,
		Justified = 3,
		Center = 4,
	}

	/// <summary>
	/// The side bits match EdgeSideFlags North 1, South 2, East 4 and West 8. Any is 0, so it has
	/// no bit to test.
	/// </summary>
	public enum SideFilter : sbyte {
		Any = 0,
		North = 1,
		South = 2,
		East = 4,
		West = 8,
	}

	public interface INodeLabelLayout : zaldaNia.jalsaTro.Layout.ILayoutBounds {
		zaldaNia.jalsaTro.Layout.INodeLabelModel LabelModel {get;}
	}

	/// <summary>
	/// Only the modifiers are bits. The styles 0 to 7 are plain numbers, so at most one style may
	/// be combined with the modifiers. Mask 31 extracts it: PackedCircle | ModifierNoOverlap = 70,
	/// and 70 &amp; 31 = 6.
	/// </summary>
	[System.FlagsAttribute()]
	public enum PackingStyle : sbyte {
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
		/// <summary>
		/// 31 | 32 | 64 = 127 fills the sbyte range, so no further modifier bit fits.
		/// </summary>
		ModifierNoOverlap = 64,
	}

	public enum AnchorPosition : sbyte {
		/// <summary>
		/// There is no zero member, so the default value is neither position.
		/// </summary>
		Center = 1,
		UpperLeft = 2,
	}

	public interface IEdgeLayout {
		int PointCount();
		zaldaNia.jalsaTro.Algorithms.Geometry.nkipje GetPoint(int index);
		void SetPoint(int index, double x, double y);
		void AddPoint(double x, double y);
		void ClearPoints();
		zaldaNia.jalsaTro.Algorithms.Geometry.nkipje SourcePoint {get;set;}
		zaldaNia.jalsaTro.Algorithms.Geometry.nkipje TargetPoint {get;set;}
	}

	public interface ILayoutGraphAdapter {
		zaldaNia.jalsaTro.Layout.INodeLayout GetNodeLayout(object node);
		zaldaNia.jalsaTro.Layout.IEdgeLayout GetEdgeLayout(object edge);
		zaldaNia.jalsaTro.Layout.INodeLabelLayout[] GetNodeLabels(object node);
		zaldaNia.jalsaTro.Layout.IEdgeLabelLayout[] GetEdgeLabels(object edge);
		zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox();
	}

	public enum GroupMode : sbyte {
		IgnoreGroups = 0,
		OnlyGroups = 1,
		Mixed = 2,
	}

	public interface IEdgeLabelModel {
		object DefaultParameter {get;}

		zaldaNia.jalsaTro.Algorithms.Geometry.qcsmqbniftscadjqno CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.gonaeofrrc labelSize, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout, object param);

		zaldaNia.jalsaTro.Algorithms.nasis GetLabelCandidates(zaldaNia.jalsaTro.Layout.IEdgeLabelLayout labelLayout, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout);
		object GetParameter(zaldaNia.jalsaTro.Algorithms.Geometry.qcsmqbniftscadjqno labelBounds, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceLayout, zaldaNia.jalsaTro.Layout.INodeLayout targetLayout);
	}

	public interface INodeLayout {
		double X {get;}
		double Y {get;}
		double Width {get;}
		double Height {get;}
		void SetLocation(double x, double y);
		void SetSize(double width, double height);
	}

	[System.FlagsAttribute()]
	public enum OrientationFlags : int {
		None = 0,
		TopToBottom = 1,
		RightToLeft = 2,
		BottomToTop = 4,
		LeftToRight = 8,
	}

	public enum EdgeLabelSideMode : sbyte {
		Center = 0,
		Side = 1,
	}

	public interface IEdgeLabelLayout : zaldaNia.jalsaTro.Layout.ILayoutBounds {
		zaldaNia.jalsaTro.Layout.IEdgeLabelModel LabelModel {get;}
		blsqogttisflfcoahjfcacllmehr LabelPlacer {get;}
	}

	[System.FlagsAttribute()]
	public enum PositionReference : sbyte {
		/// <summary>
		/// There is no zero member, so the default value is neither reference.
		/// </summary>
		Absolute = 1,
		RelativeToEdgeFlow = 2,
	}

}

namespace zaldaNia.jalsaTro.Layout.Circular {
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Layout;

    public enum CircularStyle : sbyte {
        Cycle = 0, 
        Disk = 1, 
        Organic = 2,
    }
    
    /// <summary>
    /// Degree of independence between different biconnected components.
    /// </summary>
    /// <seealso cref="BccCompact"/>
    /// <seealso cref="BccIsolated"/>
    /// <seealso cref="CircularCustomGroups"/>
    public enum CircularGroupingMode : sbyte {
        /// <summary>
        /// BccCompact is 0, so it is the default value.
        /// </summary>
        BccCompact = 0, BccIsolated = 1, CircularCustomGroups = 2, SingleCycle = 3
    }
}

namespace zaldaNia.jalsaTro.Layout.Genealogy {
    /// <summary>
    /// Specifies the placement for a group of family members with the same parent.
    /// </summary>
    /// <seealso cref="Top"/>
    /// <seealso cref="Center"/>
    /// <seealso cref="Bottom"/>
    public enum VerticalAlignment : int {
        /// <summary>
        /// The sign gives the side, and Center, at 0, is the default.
        /// </summary>
        Top = -1, Center = 0, Bottom = 1
    }
    
    /// <summary>
    /// Determines the sorting order by gender. The preferred generation is either male first or 
    /// female first. If mixed marriages exist, they are sorted to the end. The constants 
    /// with "always" in the name make the preferred sorting order absolutely prevailing. 
    /// Otherwise, only 
    /// if the preferred sorting order is not met, persons of the other sex are 
    /// sorted ahead.
    /// </summary>
    public enum SexSortOrder : int {
        /// <summary>
        /// The plain preferences are 1 and 3, and their "always" forms follow at 2 and 4.
        /// </summary>
        DoNotSortBySex = 0, 
        FemaleFirst = 1, 
        FemaleAlwaysFirst = 2, 
        MaleFirst = 3, 
        MaleAlwaysFirst = 4
    }
}

namespace zaldaNia.jalsaTro.Layout.Grouping {
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Util;
    using zaldaNia.jalsaTro.Util.Geom;

    public enum GroupEdgeStyle : sbyte {
        /// <summary>
        /// The values 1 and 2 are unused, so casts from integers must not assume a contiguous
        /// range.
        /// </summary>
        Adopt = 0,
        Orthogonal = 3,
        Straightline = 4,
    }
    
    /// <summary>
    /// Interface to customize calculation of group node bounds.
    /// </summary>
    public interface IGroupBoundsCalculator {
        /// <summary>
        /// Method to calculate the bounds of the group node given its size.
        /// </summary>
        zaldaNia.jalsaTro.Util.Geom.gdesimckllk CalculateBounds(hmodqcphptl graph, Node groupNode, zaldaNia.jalsaTro.Algorithms.skdonaqc children);
    }
}

namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Util.Geom;
    using System;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;

    public enum SequencingMethod : sbyte {
        Barycenter = 0, 
        Median = 1, 
    }

    public enum RerankingMode : sbyte {
        NoReranking = 0, 
        DownShift = 1, 
        TightTree = 2, 
    }

    public enum HierarchicEdgeStyle : sbyte {
        Polyline = 0, 
        Orthogonal = 1,
    }

	public interface ICrossingCounter {
		
		int CountCrossings(hmodqcphptl g, INodeMap layer, kfneopbh reversedEdges);
	}

    public enum PlacementStyle : sbyte {
        Compact = 0, 
        Topmost = 1, 
    }

    /// <summary>
    /// Determines the layering algorithm used by hierarchic layouter.
    /// </summary>
    /// <seealso cref="Pendulum"/>
    /// <seealso cref="LinearSegments"/>
    /// <seealso cref="Polyline"/>
    /// <seealso cref="Tree"/>
    /// <seealso cref="Simplex"/>
    /// <seealso cref="MedianSimplex"/>
    public enum LayeringStrategy : sbyte {
        Pendulum = 0, 
        LinearSegments = 1, 
        Polyline = 2, 
        Tree = 3, 
        Simplex = 4, 
        MedianSimplex = 5,
    }

    public enum LayerAssignmentKind : sbyte {
        HierarchicalTopmost = 0, 
        HierarchicalOptimal = 1, 
        HierarchicalTightTree = 2, 
        HierarchicalDownshift = 3, 
        Bfs = 4, 
        FromSketch = 5, 
        UserDefined = 6, 
        /// <summary>
        /// Unknown, at -1, lies outside the range 0 to 6 of the real kinds.
        /// </summary>
        Unknown = -1,
    }

	/// <summary>
	/// Interface for sequencer that determines the order of nodes within their layers.
	/// </summary>
	public interface ILayerSplitter {
		skdonaqc[] PartitionLayers(hmodqcphptl g, INodeMap layerID, int maxLayer);
	}

    public interface IResumableStage {
        object SaveState();
        object Memento {get;set;}

        void RunPhase(LayoutPhase phase, bool useMemento);
        bool IsPhaseApplicable(LayoutPhase phase);
    }

    public enum LayoutMode : sbyte {
        Incremental = 0, 
        FromScratch = 1,
    }
    
	public enum LayoutPhase : sbyte {
		/// <summary>
		/// There is no zero member, so default(LayoutPhase) names no phase.
		/// </summary>
		Layering = 1, 
		Sequencing = 2,
	}

    /// <summary>
    /// An interface for objects that calculate the final
    /// coordinate positions.
    /// </summary>
    public interface ILayerPositioner {
        
        void ApplyLayerPositions(hmodqcphptl g, skdonaqc[] layerLists, IDataProvider layerID);
        INodeMap DummyMap {set;}

        double MinimalNodeDistance {set;}
        double MinimalEdgeDistance {set;}
        double MinimalMultiEdgeDistance {set;}
        double MinimalLayerDistance {set;}
    }


    /// <summary>
    /// Controls the alignment of nodes to the top, center, or bottom of their hierarchical layer.
    /// </summary>
    /// <seealso cref="Top"/>
    /// <seealso cref="Center"/>
    /// <seealso cref="Bottom"/>
    public enum VerticalPortAlignment : sbyte {
        /// <summary>
        /// These are the same numbers as the PlacementConstraintKind AddRight…Aligned values for
        /// top (18), center (66) and bottom (34).
        /// </summary>
        Top = 18,
        Center = 66,
        Bottom = 34,
    }
}

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Util.Geom;

    public enum LayerItemKind : sbyte {
        Normal = 0, 
        Bend = 1, 
        SideProxy = 2, 
        SameLayerSideProxy = 3, 
        Label = 4, 
        Group = 5, 
        SourceGroupNode = 6, 
        TargetGroupNode = 7, 
        SourceBackloopProxy = 8, 
        TargetBackloopProxy = 9, 
        SameLayerCenterNode = 10, 
        DistanceNode = 11, 
        GroupBegin = 12, 
        GroupEnd = 13, 
        GroupLayerDummy = 14, 
        ProxyForEdgeAtGroup = 15,
    }

    public interface IPlacementConstraints {
        object Memento { get; }
        
        void Dispose();

        IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId);
        IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
        IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
        
        IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
        IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
        IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
        
        IPlacementConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
        
        IPlacementConstraint AddPlaceNodeAtTopConstraint(object nodeId);
        IPlacementConstraint AddPlaceNodeAtBottomConstraint(object nodeId);
        
        void RemoveConstraints(object nodeId);
    }
    public enum PlacementConstraintKind : sbyte {
        /// <summary>
        /// Each AddLeft… value is the matching AddRight… value plus one, for example 19 = 18 + 1.
        /// </summary>
        AddBelow = 0,
        AddAbove = 1,
        AddRightTopAligned = 18,
        AddRightBottomAligned = 34,
        AddRightCenterAligned = 66,
        AddLeftTopAligned = 19,
        AddLeftBottomAligned = 35,
        AddLeftCenterAligned = 67
    }
    public interface IPlacementConstraint {
        int Priority {get;set;}
    }
    public interface ILayerItemKeys {
        object GetPlaceNodeKey(object forNodeId);
        object GetItemKey(object forItemId);
        object GetSameLayerKey(object forNodeId);
        object GetNodeStateKey(object forNodeId);
        object GetNodeDataKey(object forNodeId);
    }
    
    public interface ILayer {
        void Add(Node node);
        void AddEdge(Edge edge);
        
        zaldaNia.jalsaTro.Algorithms.nasis SameLayerEdges { get;}
        
        void Remove(Node node);
        void Remove();
        skdonaqc List { get;}
        void SetSameLayerEdgeList(nasis list);
        ItemCategory Type { get;}
        int Index { get;}
        
        qipnthcrqnrsn Row {get;set;}
    }
    public interface ILayerBuilder { 
        void BuildLayers(hmodqcphptl graph, ILayerList layers, ILayoutDataProvider ldp, IIncrementalItemFactory itemFactory);
        void RebuildLayers(hmodqcphptl graph, ILayerList layers, ILayoutDataProvider ldp, IIncrementalItemFactory itemFactory);
    }
    public interface IEdgeReversalHandler {
        void BeginReversal(hmodqcphptl graph, ILayoutDataProvider ldp);
        void Reverse(hmodqcphptl graph, ILayoutDataProvider ldp, Edge edge);
        void EndReversal(hmodqcphptl graph, ILayoutDataProvider ldp);
    }
    public interface ILayerList {
        int Size();
        ILayer GetLayer(int i);
        
        ILayer Insert(ItemCategory type, int position);
        
        void Remove(int index);
        
        ILayerList CreateInstance();
    }
    public interface ILayerAssigner {
        void AssignLayers(hmodqcphptl graph, ILayerList layers, ILayoutDataProvider ldp);
    }

    [System.FlagsAttribute()]
    public enum SegmentRoutingStyle : sbyte {
        /// <summary>
        /// Orthogonal placement of section breakpoints.
        /// </summary>
        Orthogonal = 0, 
        /// <summary>
        /// Orthogonal placement with diagonals to achieve 45 degree angles
        /// among sections.
        /// </summary>
        Octilinear = 1, 
        /// <summary>
        /// Free section placement.
        /// </summary>
        Polyline = 2,
    }

    public interface IGroupCell {

        Node GroupNode {get;}

        zaldaNia.jalsaTro.Algorithms.Geometry.peociapslb GetSideCell(int side);

        zaldaNia.jalsaTro.Algorithms.Geometry.peociapslb GetSideCellForLayout(int side, INodeLayout nl);

        nphitanp FirstSameLayerEdgeCell {get;}

        int GetSideCount();

        LayerItemKind Type {get;}

        object GroupId {get;}

        Node AssociatedNode {get;}

        Edge AssociatedEdge {get;}

        int Layer {get;}

        int Position {get;}

        Node ParentGroupNode {get;}

        ILayerList GroupLayers {get;}
        
        dgattaolasrlbmmlgb.maagrdojlocdops GroupSides {get;}
        
        mkjqfpfntedilnkcjsqi GroupCorners {get;}
        
        LaneDescriptor GroupEdges {get;}
    }

    public interface IEdgeLayoutInfo {
        EdgeKind Type {get;}

        Node AssociatedNode {get;}

        Edge AssociatedEdge {get;}

        PortConstraint SourcePortConstraint {get;}
        zaldaNia.jalsaTro.Util.ICollection SourceCandidates {get;}

        PortConstraint TargetPortConstraint {get;}

        zaldaNia.jalsaTro.Util.ICollection TargetCandidates {get;}
        object SourceGroup {get;}

        object TargetGroup {get;}
        
        object Group {get;}

        bool Reversed {get;}

        bool UpperSameLayerEdge {get;}
        
        nasmqbtedjlnfjjglqtj Cell {get;}

        bool FallbackUpperSameLayerEdge {get;set;}
    }
}
