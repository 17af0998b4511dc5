/*
 * Moves every node of a layout graph by a fisheye distortion. Near a chosen center, positions are
 * spread apart by a zoom factor. Far away, they are shifted outward by a constant amount. Between
 * an inner and an outer radius, a quadratic band blends the two, so the mapping has no jump and no
 * kink. FisheyeZoomer collects zoom shapes through AddCircularZoom and AddRectangularZoom and
 * applies all of them to each node in DoLayout, while the static Zoom helpers apply a single shape
 * once. Each shape implements IFisheyeZoom, whose Distort rewrites a reusable coordinate pair in
 * place; the caller then reads the pair back and passes it to heojnqjkk. The rest of the file
 * declares shared enums and interfaces for cursors, data maps, priority queues, label models,
 * layouters and hierarchic layout stages.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
    /// <summary>
    /// A layouter that keeps an ordered list of zoom shapes between calls, so repeated DoLayout
    /// calls apply the same zooms again to the positions they already moved. No member shown here
    /// removes a zoom once it has been added.
    /// </summary>
    public  class FisheyeZoomer : ILayouter
    {
        /// <summary>
        /// Holds the zoom shapes in the order they were added. DoLayout casts every element to
        /// IFisheyeZoom, so the list must contain only such objects.
        /// </summary>
        private zaldaNia.jalsaTro.Util.IList zooms;

        public FisheyeZoomer()
        {
            this.zooms = new zaldaNia.jalsaTro.Util.jy();
        }
        
        /// <summary>
        /// Adds a circular zoom, which uses a vertical ratio of 1. outerRadius must differ from
        /// innerRadius, because the band coefficient divides by their difference.
        /// </summary>
        public virtual void AddCircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point center, double innerRadius, double outerRadius, double zoomFactor)
        {
            this.zooms.Add(new FisheyeZoomer.CircularFisheyeZoom(center, innerRadius, outerRadius, zoomFactor));
        }
        
        /// <summary>
        /// Adds a rectangular zoom. Here ratio scales vertical offsets before they are tested
        /// against the same radii as horizontal offsets.
        /// </summary>
        public virtual void AddRectangularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
        {
            this.zooms.Add(new FisheyeZoomer.RectangularFisheyeZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
        }
        
        /// <summary>
        /// Accepts every graph, including an empty one, because distortion needs nothing but node
        /// positions.
        /// </summary>
        public virtual bool CanLayout(ILayoutGraph graph)
        {
            return true;
        }
        
        public virtual void DoLayout(ILayoutGraph graph)
        {
            // One coordinate pair is reused for all nodes. This works because both components are
            // overwritten from the graph before any zoom sees them.
            zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double position = new zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double();
            // The cursor loop runs while Ok is true and moves on with Next, so each node is
            // visited once, in the cursor's order.
            for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.mgmhgllkgagtg(); cursor.Ok; cursor.Next())
            {
                zaldaNia.jalsaTro.Algorithms.Node node = cursor.Node;
                position.a = graph.mbecjhrgft(node);
                position.b = graph.adeneoaphb(node);
                // Zooms are chained: each one distorts the output of the one before, so their
                // order matters. For example, two circular zooms on the same center with factor 2
                // and inner radius 10 move a node at distance 3 to 6, and then to 12. With an
                // empty list, every node is written back unchanged.
                for (int i = 0; i < this.zooms.Count; i++)
                {
                    FisheyeZoomer.IFisheyeZoom zoom = (FisheyeZoomer.IFisheyeZoom)this.zooms.Get(i);
                    zoom.Distort(position);
                }
                // Writes the pair back for every node, even when no zoom changed it.
                graph.heojnqjkk(node, position.a, position.b);
            }
        }
        
        /// <summary>
        /// Applies one circular zoom right away without touching any instance list. It is a
        /// convenience wrapper over Zoom.
        /// </summary>
        public static void ZoomCircular(ILayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
        {
            FisheyeZoomer.Zoom(graph, new FisheyeZoomer.CircularFisheyeZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.Point(centerX, centerY), innerRadius, outerRadius, zoomFactor));
        }
        
        /// <summary>
        /// Same as ZoomCircular, but for a rectangular shape with a vertical ratio.
        /// </summary>
        public static void ZoomRectangular(ILayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
        {
            FisheyeZoomer.Zoom(graph, new FisheyeZoomer.RectangularFisheyeZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.Point(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
        }
        
        /// <summary>
        /// Applies a single zoom to every node once. It accepts any IFisheyeZoom implementation,
        /// not only the two shapes defined here, and keeps no state afterward.
        /// </summary>
        public static void Zoom(ILayoutGraph graph, FisheyeZoomer.IFisheyeZoom zoom)
        {
            zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double position = new zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double();
            for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.mgmhgllkgagtg(); cursor.Ok; cursor.Next())
            {
                zaldaNia.jalsaTro.Algorithms.Node node = cursor.Node;
                position.a = graph.mbecjhrgft(node);
                position.b = graph.adeneoaphb(node);
                zoom.Distort(position);
                graph.heojnqjkk(node, position.a, position.b);
            }
        }
        
        /// <summary>
        /// Radial distortion around a center point. With a ratio other than 1, vertical offsets are
        /// rescaled, so the bands become ellipses rather than circles.
        /// </summary>
        private sealed class CircularFisheyeZoom : FisheyeZoomer.IFisheyeZoom
        {
            private zaldaNia.jalsaTro.Algorithms.Geometry.Point center;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            /// <summary>
            /// Weight of the quadratic term in the band between the radii.
            /// </summary>
            private double coefficient;
            /// <summary>
            /// Distance that a point exactly on the outer radius is mapped to; points beyond it
            /// keep their excess distance unchanged.
            /// </summary>
            private double offset;
            /// <summary>
            /// Vertical scale: vertical offsets are divided by it before measuring distance and
            /// multiplied by it again afterward.
            /// </summary>
            private double ratio;
            
            /// <summary>
            /// Forwards with ratio 1, so the zoom is circular.
            /// </summary>
            public CircularFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point center, double innerRadius, double outerRadius, double zoomFactor) : 
                    this(center, innerRadius, outerRadius, 1d, zoomFactor)
            {
            }
            
            public CircularFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point center, double innerRadius, double outerRadius, double ratio, double zoomFactor) : 
                    base()
            {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.zoomFactor = zoomFactor;
                this.ratio = ratio;
                // Makes the band's slope, zoomFactor minus 2·coefficient·(distance−innerRadius),
                // fall from zoomFactor at the inner radius to exactly 1 at the outer radius. That
                // matches the slope of 1 used outside. Example: innerRadius 10, outerRadius 30,
                // zoomFactor 2 give a coefficient of 1/40 = 0.025.
                this.coefficient = (zoomFactor - 1d) / (2d * (outerRadius - innerRadius));
                // Equals the band formula evaluated at the outer radius, so the outer region
                // continues without a jump. With the numbers above: 2·30 − 0.025·20·20 = 60 − 10 =
                // 50.
                this.offset = zoomFactor * outerRadius - this.coefficient * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            
            public void Distort(zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double position)
            {
                double dx = position.a - this.center.a;
                // Dividing by ratio stretches the zoom region vertically. With ratio 2, a point 20
                // above the center counts as distance 10.
                double dy = (position.b - this.center.b) / this.ratio;
                double distance = System.Math.Sqrt(dx * dx + dy * dy);
                // A point on the center stays where it is. Returning here also avoids dividing by
                // a zero distance when the offset is rescaled below.
                if (distance == 0)
                {
                    return;
                }
                double newDistance;
                // The three bands, worked with innerRadius 10, outerRadius 30 and factor 2.
                // Distance 5 maps to 10. Distance 20 maps to 40 − 100·0.025 = 37.5. Distance 40
                // maps to 50 + 10 = 60.
                if (distance < this.innerRadius)
                {
                    newDistance = distance * this.zoomFactor;
                }
                else if (distance < this.outerRadius)
                {
                    newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.coefficient;
                }
                else
                {
                    newDistance = this.offset + distance - this.outerRadius;
                }
                // Both offsets are scaled by the same newDistance/distance, so the point stays on
                // its ray from the center and only its distance changes.
                position.a = this.center.a + dx * newDistance / distance;
                // Multiplying by ratio undoes the earlier division of dy, returning to graph
                // coordinates.
                position.b = this.center.b + this.ratio * dy * newDistance / distance;
            }
        }

        /// <summary>
        /// Distorts each axis on its own with the same three-band curve, so the zoom regions are
        /// strips rather than rings. A node's new horizontal position depends only on its
        /// horizontal offset, and its vertical position only on its vertical offset.
        /// </summary>
        private sealed class RectangularFisheyeZoom : FisheyeZoomer.IFisheyeZoom
        {
            private zaldaNia.jalsaTro.Algorithms.Geometry.Point center;
            private double ratio;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            private double coefficient;
            private double offset;
            
            public RectangularFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point center, double innerRadius, double outerRadius, double ratio, double zoomFactor) : 
                    base()
            {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.ratio = ratio;
                this.zoomFactor = zoomFactor;
                // Same coefficient and offset as the circular zoom, so each axis has the same
                // continuous, smooth curve.
                this.coefficient = (zoomFactor - 1d) / (2d * (outerRadius - innerRadius));
                this.offset = zoomFactor * outerRadius - this.coefficient * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            
            public void Distort(zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double position)
            {
                double dx = position.a - this.center.a;
                double dy = position.b - this.center.b;
                // Only the horizontal offset matters for the new horizontal position; its sign is
                // restored after the bands are applied.
                double distance = System.Math.Abs(dx);
                double newDistance;
                if (distance < this.innerRadius)
                {
                    newDistance = distance * this.zoomFactor;
                }
                else if (distance < this.outerRadius)
                {
                    newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.coefficient;
                }
                else
                {
                    newDistance = this.offset + distance - this.outerRadius;
                }
                // Restores the side of the center. An offset of 0 lies in the inner band (for a
                // positive innerRadius) and maps to 0, so the coordinate stays on the center.
                position.a = this.center.a + (dx > 0 ? newDistance : -newDistance);
                // Unlike the circular zoom, this multiplies by ratio, so the vertical band edges
                // sit at innerRadius/ratio in graph units. Example: ratio 2, dy 3, innerRadius 10
                // and factor 2 give distance 6, then 12, and the final division yields an offset
                // of 6.
                distance = System.Math.Abs(dy) * this.ratio;
                if (distance < this.innerRadius)
                {
                    newDistance = distance * this.zoomFactor;
                }
                else if (distance < this.outerRadius)
                {
                    newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.coefficient;
                }
                else
                {
                    newDistance = this.offset + distance - this.outerRadius;
                }
                // The sign of dy restores the side of the center, as for the horizontal axis.
                // Dividing by ratio undoes the scaling applied before the bands were tested.
                position.b = this.center.b + (dy > 0 ? newDistance : -newDistance) / this.ratio;
            }
        }

        /// <summary>
        /// The single operation a zoom shape must supply. Callers read a and b back from the same
        /// object, so Distort must write its result into the argument rather than return a new
        /// pair.
        /// </summary>
        public  interface IFisheyeZoom
        {
            void Distort(zaldaNia.jalsaTro.Util.Geom.GeometryUtil.Double position);
        }
    }
}
namespace zaldaNia.jalsaTro.Algorithms
{
    /// <summary>
    /// Before is 1 and After is 0.
    /// </summary>
    public  enum RelativePosition : int
    {
        Before = 1,
        After = 0,
    }
    
    /// <summary>
    /// Removal and change events come in Pre/Post pairs with consecutive values, Pre first.
    /// PreEvent and PostEvent close the list at 12 and 13.
    /// </summary>
    public  enum GraphEventType : sbyte
    {
        NodeCreation = 0,
        EdgeCreation = 1,
        PreNodeRemoval = 2,
        PostNodeRemoval = 3,
        PreEdgeRemoval = 4,
        PostEdgeRemoval = 5,
        NodeReinsertion = 6,
        EdgeReinsertion = 7,
        PreEdgeChange = 8,
        PostEdgeChange = 9,
        SubgraphInsertion = 10,
        SubgraphRemoval = 11,
        PreEvent = 12,
        PostEvent = 13,
    }
    
    /// <summary>
    /// Both is 3, the bitwise OR of Predecessor (1) and Successor (2), even though the enum has no
    /// Flags attribute.
    /// </summary>
    public  enum NeighborDirection : sbyte
    {
        Predecessor = 1,
        Successor = 2,
        Both = 3,
    }
    
    /// <summary>
    /// Read-only access to per-item data, with one getter per value type. IDataSetter is the
    /// matching write side with the same four value types.
    /// </summary>
    public  interface IDataProvider
    {
        object Get(object dataHolder);
        
        int GetInt(object dataHolder);
        
        double GetDouble(object dataHolder);
        
        bool GetBool(object dataHolder);
    }
    
    /// <summary>
    /// Iteration contract used by the node loops in FisheyeZoomer: read the current item while Ok
    /// is true, then call Next. MoveToStart, MoveToEnd and Refresh reposition the cursor or reload
    /// it.
    /// </summary>
    public  interface ICursor
    {
        bool Ok
        {
            get;
        }
        
        object Current
        {
            get;
        }
        
        int Size
        {
            get;
        }
        
        void Next();
        
        void MoveToStart();
        
        void MoveToEnd();
        
        void Refresh();
    }
    
    /// <summary>
    /// Adds a typed Edge accessor and the Advance/Retreat pair on top of the generic cursor
    /// members.
    /// </summary>
    public  interface IEdgeCursor : ICursor
    {
        Edge Edge
        {
            get;
        }
        
        void Advance();
        
        void Retreat();
    }
    
    /// <summary>
    /// Typed storage keyed by an edge object, with separate get/set pairs for objects, bools,
    /// doubles and ints. INodeMap mirrors it for nodes.
    /// </summary>
    public  interface IEdgeMap : mstifjee
    {
        void Set(object edge, object value);
        
        object Get(object edge);
        
        void SetBool(object edge, bool value);
        
        bool GetBool(object edge);
        
        void SetDouble(object edge, double value);
        
        double GetDouble(object edge);
        
        void SetInt(object edge, int value);
        
        int GetInt(object edge);
    }
    
    public  interface INodeMap : mstifjee
    {
        void Set(object node, object value);
        
        object Get(object node);
        
        void SetBool(object node, bool value);
        
        bool GetBool(object key);
        
        void SetDouble(object node, double value);
        
        double GetDouble(object node);
        
        void SetInt(object node, int value);
        
        int GetInt(object node);
    }
    
    public  interface IDataSetter
    {
        void Set(object dataHolder, object value);
        
        void SetInt(object dataHolder, int value);
        
        void SetDouble(object dataHolder, double value);
        
        void SetBool(object dataHolder, bool value);
    }
    
    /// <summary>
    /// Node counterpart of IEdgeCursor. FisheyeZoomer reads the Node property on each loop step.
    /// </summary>
    public  interface INodeCursor : ICursor
    {
        Node Node
        {
            get;
        }
        
        void Advance();
        
        void Retreat();
    }
    
    /// <summary>
    /// Exposes node and edge objects, the source and target of an edge object, and data providers
    /// looked up by key from DataProviderKeys.
    /// </summary>
    public  interface IDataProviderHost
    {
        zaldaNia.jalsaTro.Util.fbhkiioat GetNodeObjects();
        
        zaldaNia.jalsaTro.Util.fbhkiioat GetEdgeObjects();
        
        object[] DataProviderKeys
        {
            get;
        }
        
        object GetSource(object edgeObject);
        
        object GetTarget(object edgeObject);
        
        IDataProvider GetDataProvider(object dataKey);
    }
    
    public  interface INodeCursorProvider
    {
        INodeCursor Nodes(Graph graph);
    }
    
    public  interface IGraphEventListener
    {
        void OnGraphEvent(hppihichro e);
    }
}
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
    /// <summary>
    /// The three geometry cursors each add one typed accessor to ICursor, for segments and points.
    /// </summary>
    public  interface ILineSegmentCursor : ICursor
    {
        LineSegment LineSegment
        {
            get;
        }
    }
    
    public  interface IBoundingBoxProvider
    {
        BoundingBox BoundingBox
        {
            get;
        }
    }
    
    public  interface IPointCursor : ICursor
    {
        Point Point
        {
            get;
        }
    }
}
namespace zaldaNia.jalsaTro.Algorithms.Util
{
    public  interface IIntValueSetter
    {
        int Value
        {
            set;
        }
    }
    
    /// <summary>
    /// The three priority queue interfaces differ in priority type: int, double or object. Only the
    /// object variant has Size, and only the int and double variants have Dispose.
    /// </summary>
    public  interface IIntPriorityQueue
    {
        bool Empty
        {
            get;
        }
        
        Node Min
        {
            get;
        }
        
        bool Contains(Node n);
        
        void Add(Node n, int priority);
        
        Node RemoveMin();
        
        void UpdatePriority(Node n, int priority);
        
        void Clear();
        
        int GetPriority(Node n);
        
        void Dispose();
    }
    
    public  interface IDoublePriorityQueue
    {
        bool Empty
        {
            get;
        }
        
        bool Contains(Node n);
        
        void Add(Node n, double priority);
        
        Node RemoveMin();
        
        Node Min
        {
            get;
        }
        
        void UpdatePriority(Node n, double priority);
        
        void Clear();
        
        double GetPriority(Node n);
        
        void Dispose();
    }
    
    public  interface IObjectPriorityQueue
    {
        bool Empty
        {
            get;
        }
        
        Node Min
        {
            get;
        }
        
        void Add(Node v, object priority);
        
        void UpdatePriority(Node v, object priority);
        
        Node RemoveMin();
        
        bool Contains(Node v);
        
        void Clear();
        
        int Size();
        
        object GetPriority(Node v);
    }
}
namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// None is 1, so it is a distinct bit rather than the empty combination; no member here has the
    /// value 0.
    /// </summary>
    [System.Flags]
    public  enum SemiLabelOptions : sbyte
    {
        None = 1,
        Semi = 2,
    }
    
    /// <summary>
    /// TwoPos is 18, Head (2) | Tail (16). SixPos is 63, the six head and tail bits 1 through 32.
    /// ThreeCenter is 448, the three center bits 64 | 128 | 256. Centered shares the value 128 with
    /// Center.
    /// </summary>
    [System.Flags]
    public  enum LabelPlacementFlags : int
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
    /// Uses exactly the same bit values and combinations as LabelPlacementFlags.
    /// </summary>
    [System.Flags]
    public  enum EdgeEndpointPlacement : int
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
    /// The masks are unions of the single bits. SandwichMask 33 is North | South. SidesMask 57 is
    /// North | East | West | South. CornerMask 198 is the four diagonal directions. EightPosMask
    /// 255 covers all eight compass bits. InternalMask 130816 covers Center (256) through
    /// BottomRight (65536).
    /// </summary>
    [System.Flags]
    public  enum CompassDirection : int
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
    
    /// <summary>
    /// The values are not in declaration order. TopToBottom (0) and BottomToTop (2) differ by 2, as
    /// do LeftToRight (1) and RightToLeft (3).
    /// </summary>
    public  enum FlowDirection : sbyte
    {
        TopToBottom = 0,
        LeftToRight = 1,
        RightToLeft = 3,
        BottomToTop = 2,
    }
    
    public  enum PlacementSide : sbyte
    {
        Center = 0,
        Side = 1,
        SingleSide = 2,
    }
    
    /// <summary>
    /// Uses the same values for North, South, East and West as FlowSideFlags, with Any as 0 instead
    /// of a union.
    /// </summary>
    public  enum CompassSide : sbyte
    {
        Any = 0,
        North = 1,
        South = 2,
        East = 4,
        West = 8,
    }
    
    /// <summary>
    /// Any is 255, all eight bits from North through RightInFlow.
    /// </summary>
    [System.Flags]
    public  enum FlowSideFlags : int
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
    
    public  enum LabelAnchor : sbyte
    {
        UpperLeft = 2,
        Center = 1,
    }
    
    /// <summary>
    /// AlongEdgeMask 7 is AtSource | AtTarget | AtCenter. OnSideOfEdgeMask 56 is OnEdge |
    /// LeftOfEdge | RightOfEdge. Anywhere is 0, no bits set.
    /// </summary>
    [System.Flags]
    public  enum EdgeAnchorFlags : sbyte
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
    
    public  enum EdgeRoutingStyle : sbyte
    {
        Orthogonal = 0,
        Rounded = 1,
    }
    
    [System.Flags]
    public  enum RotationDirection : sbyte
    {
        Clockwise = 1,
        CounterClockwise = 2,
    }
    
    public  enum PlacementMode : sbyte
    {
        Center = 0,
        Side = 1,
    }
    
    /// <summary>
    /// Values 1 to 7 are numbered styles rather than single bits, held inside Mask (31). The
    /// modifiers sit above the mask and are combined with OR. Example: PackedCircle |
    /// ModifierNoOverlap is 70, and 70 &amp; Mask gives 6 back.
    /// </summary>
    [System.Flags]
    public  enum PackingStyle : sbyte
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
    
    public  enum TextAlignment : int
    {
        Leading = 1,
        Trailing = 2,
        Justified = 3,
        Center = 4,
    }
    
    /// <summary>
    /// Each mode has its own bit. RelativeToEdgeFlow is 1 here but 2 in LabelAbsoluteMode, so the
    /// two enums' values are not interchangeable.
    /// </summary>
    [System.Flags]
    public  enum LabelFlowMode : sbyte
    {
        RelativeToEdgeFlow = 1,
        AbsoluteWithLeftInNorth = 2,
        AbsoluteWithRightInNorth = 4,
    }
    
    public  enum AttachmentSite : sbyte
    {
        Head = 2,
        Center = 0,
        Tail = 1,
        Left = 3,
        Right = 4,
    }
    
    [System.Flags]
    public  enum LabelAbsoluteMode : sbyte
    {
        Absolute = 1,
        RelativeToEdgeFlow = 2,
    }
    
    public  enum GroupingMode : sbyte
    {
        IgnoreGroups = 0,
        OnlyGroups = 1,
        Mixed = 2,
    }
    
    /// <summary>
    /// None is 0, and each direction has its own bit, so several directions can be combined.
    /// </summary>
    [System.Flags]
    public  enum EdgeFlowFlags : int
    {
        None = 0,
        TopToBottom = 1,
        RightToLeft = 2,
        BottomToTop = 4,
        LeftToRight = 8,
    }
    
    /// <summary>
    /// Down, Right, Up and Left run from 0 to 3, with opposite directions 2 apart; None is -1,
    /// outside that range.
    /// </summary>
    public  enum CardinalDirection : sbyte
    {
        Up = 2,
        Down = 0,
        Left = 3,
        Right = 1,
        None = -1,
    }
    
    /// <summary>
    /// Label geometry owned by an edge, together with the edge label model used to place it.
    /// </summary>
    public  interface IEdgeLabelLayout : ILabelBase
    {
        IEdgeLabelModel LabelModel
        {
            get;
        }
        
        sbafrhjdhmgpkqebopefgncegjms OwnerEdge
        {
            get;
        }
    }
    
    /// <summary>
    /// Converts between a model parameter and an oriented label box for a given edge path and end
    /// node bounds. CreateLabelParameter is the reverse of CalculateOrientedBox.
    /// </summary>
    public  interface IEdgeLabelModel
    {
        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateOrientedBox(zaldaNia.jalsaTro.Algorithms.Geometry.lfrqranhqs labelSize, IEdgeLayout edgeLayout, INodeBounds sourceLayout, INodeBounds targetLayout, object param);
        
        zaldaNia.jalsaTro.Algorithms.ernth CalculateLabelPlacement(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeBounds sourceLayout, INodeBounds targetLayout);
        
        object CreateLabelParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeBounds sourceLayout, INodeBounds targetLayout);
        
        object DefaultParameter
        {
            get;
        }
    }
    
    public  interface ICandidateScorer
    {
        double ScoreCandidate(sdhrbocntjttpd candidate);
    }
    
    public  interface ILayoutInfoProvider
    {
        IEdgeLayout GetEdgeLayout(object edge);
        
        INodeBounds GetNodeLayout(object node);
        
        INodeLayout[] GetNodeLabelLayouts(object node);
        
        IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);
        
        zaldaNia.jalsaTro.Util.Geom.Rectangle GetGraphBounds();
    }
    
    /// <summary>
    /// Common part of node and edge labels: an axis-aligned box, an oriented box and a settable
    /// user data slot.
    /// </summary>
    public  interface ILabelBase
    {
        zaldaNia.jalsaTro.Algorithms.Geometry.BoundingBox Box
        {
            get;
        }
        
        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox
        {
            get;
        }
        
        object UserData
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Node counterpart of IEdgeLabelModel, computed against one node's bounds instead of an edge
    /// path.
    /// </summary>
    public  interface INodeLabelModel
    {
        zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateOrientedBox(zaldaNia.jalsaTro.Algorithms.Geometry.lfrqranhqs labelSize, INodeBounds nodeLayout, object param);
        
        zaldaNia.jalsaTro.Algorithms.ernth CalculateLabelPlacement(INodeLayout nl, INodeBounds nodeLayout);
        
        object CreateLabelParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, INodeBounds nodeLayout);
        
        object DefaultParameter
        {
            get;
        }
    }
    
    /// <summary>
    /// A layouter that wraps another one, reachable and replaceable through CoreLayouter.
    /// </summary>
    public  interface ICompositeLayouter : ILayouter
    {
        ILayouter CoreLayouter
        {
            get;
            set;
        }
    }
    
    public  interface INodeLayout : ILabelBase
    {
        INodeLabelModel LabelModel
        {
            get;
        }
    }
    
    public  interface ILabelOffsetCalculator
    {
        zaldaNia.jalsaTro.Algorithms.Geometry.Point CalculateLabelOffset(INodeBounds nl, double xOffset, double yOffset, double dx, double dy);
    }
    
    /// <summary>
    /// Edge path as source point, target point and an indexed list of bends that can be read, set,
    /// appended or cleared.
    /// </summary>
    public  interface IEdgeLayout
    {
        zaldaNia.jalsaTro.Algorithms.Geometry.Point SourcePoint
        {
            get;
            set;
        }
        
        zaldaNia.jalsaTro.Algorithms.Geometry.Point TargetPoint
        {
            get;
            set;
        }
        
        int GetBendCount();
        
        zaldaNia.jalsaTro.Algorithms.Geometry.Point GetBend(int index);
        
        void SetBend(int index, double x, double y);
        
        void AddBend(double x, double y);
        
        void ClearBends();
    }
    
    /// <summary>
    /// Node geometry with read-only position and size properties, changed only through SetLocation
    /// and SetSize.
    /// </summary>
    public  interface INodeBounds
    {
        double X
        {
            get;
        }
        
        double Y
        {
            get;
        }
        
        double Width
        {
            get;
        }
        
        double Height
        {
            get;
        }
        
        void SetLocation(double x, double y);
        
        void SetSize(double width, double height);
    }
    
    /// <summary>
    /// Contract implemented by FisheyeZoomer, checked with CanLayout and run with DoLayout on the
    /// same graph.
    /// </summary>
    public  interface ILayouter
    {
        bool CanLayout(ILayoutGraph graph);
        
        void DoLayout(ILayoutGraph graph);
    }
}
namespace zaldaNia.jalsaTro.Layout.Circular
{
    public  enum CircularGroupingMode : sbyte
    {
        BccCompact = 0,
        BccIsolated = 1,
        CircularCustomGroups = 2,
        SingleCycle = 3,
    }
    
    public  enum CircularStyle : sbyte
    {
        Cycle = 0,
        Disk = 1,
        Organic = 2,
    }
}
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
    /// <summary>
    /// Sort modes are numbered 0 to 4, with 0 meaning no sorting by sex.
    /// </summary>
    public  enum GenealogySortMode : int
    {
        DoNotSortBySex = 0,
        FemaleFirst = 1,
        FemaleAlwaysFirst = 2,
        MaleFirst = 3,
        MaleAlwaysFirst = 4,
    }
    
    /// <summary>
    /// Signed values from -1 to 1, with 0 as the center.
    /// </summary>
    public  enum VerticalAlignment : int
    {
        Top = -1,
        Center = 0,
        Bottom = 1,
    }
}
namespace zaldaNia.jalsaTro.Layout.Grouping
{
    public  enum GroupEdgeStyle : sbyte
    {
        Adopt = 0,
        Orthogonal = 3,
        Straightline = 4,
    }
    
    public  interface IGroupBoundsCalculator
    {
        zaldaNia.jalsaTro.Util.Geom.lccacaibhks CalculateBounds(ILayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.jehqnjbn children);
    }
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public  enum LayoutUpdateMode : sbyte
    {
        Incremental = 0,
        FromScratch = 1,
    }
    
    public  enum OrderingHeuristic : sbyte
    {
        Barycenter = 0,
        Median = 1,
    }
    
    /// <summary>
    /// Settings made of write-only distances and a dummy map, plus ApplySequence, which takes an
    /// ordered node list per layer.
    /// </summary>
    public  interface IHierarchicLayerSettings
    {
        double MinimalNodeDistance
        {
            set;
        }
        
        double MinimalEdgeDistance
        {
            set;
        }
        
        double MinimalMultiEdgeDistance
        {
            set;
        }
        
        double MinimalLayerDistance
        {
            set;
        }
        
        zaldaNia.jalsaTro.Algorithms.INodeMap DummyMap
        {
            set;
        }
        
        void ApplySequence(ILayoutGraph g, zaldaNia.jalsaTro.Algorithms.jehqnjbn[] layerLists, zaldaNia.jalsaTro.Algorithms.IDataProvider layerID);
    }
    
    public  enum LayoutPhase : sbyte
    {
        Layering = 1,
        Sequencing = 2,
    }
    
    public  enum CompactionMode : sbyte
    {
        Compact = 0,
        Topmost = 1,
    }
    
    public  enum HierarchicEdgeStyle : sbyte
    {
        Polyline = 0,
        Orthogonal = 1,
    }
    
    public  interface ILayerOrderer
    {
        int OptimizeLayer(ILayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layer, zaldaNia.jalsaTro.Algorithms.mcdslord reversedEdges);
    }
    
    /// <summary>
    /// A stage checked with CanRun for a LayoutPhase, then run with Apply. The bool argument
    /// chooses whether the stored Memento is used; CreateMemento produces a new one.
    /// </summary>
    public  interface ILayoutStage
    {
        object CreateMemento();
        
        bool CanRun(LayoutPhase phase);
        
        object Memento
        {
            get;
            set;
        }
        
        void Apply(LayoutPhase phase, bool useMemento);
    }
    
    /// <summary>
    /// Each value sets bit 2 together with one of 16, 64 or 32. The same numbers appear as the
    /// right-aligned values of NodeAddPlacement.
    /// </summary>
    public  enum LabelVerticalAlignment : sbyte
    {
        Top = 18,
        Center = 66,
        Bottom = 34,
    }
    
    public  enum LayerAssignmentStrategy : sbyte
    {
        HierarchicalTopmost = 0,
        HierarchicalOptimal = 1,
        HierarchicalTightTree = 2,
        HierarchicalDownshift = 3,
        Bfs = 4,
        FromSketch = 5,
        UserDefined = 6,
        /// <summary>
        /// Unknown is -1, outside the 0 to 6 range of the named strategies.
        /// </summary>
        Unknown = -1,
    }
    
    public  interface ILayerAssigner
    {
        zaldaNia.jalsaTro.Algorithms.jehqnjbn[] PartitionLayers(ILayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layerID, int maxLayer);
    }
    
    public  enum HierarchicalLayeringStrategy : sbyte
    {
        Pendulum = 0,
        LinearSegments = 1,
        Polyline = 2,
        Tree = 3,
        Simplex = 4,
        MedianSimplex = 5,
    }
    
    public  enum LayerRerankingMode : sbyte
    {
        NoReranking = 0,
        DownShift = 1,
        TightTree = 2,
    }
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// Each left-aligned value is its right-aligned counterpart with bit 1 added, for example 19 =
    /// 18 | 1.
    /// </summary>
    public  enum NodeAddPlacement : sbyte
    {
        AddBelow = 0,
        AddAbove = 1,
        AddRightTopAligned = 18,
        AddRightBottomAligned = 34,
        AddRightCenterAligned = 66,
        AddLeftTopAligned = 19,
        AddLeftBottomAligned = 35,
        AddLeftCenterAligned = 67,
    }
    
    /// <summary>
    /// Initialize and Dispose bracket a series of CalculateDistance calls for pairs of adjacent
    /// nodes in a layer.
    /// </summary>
    public  interface IDrawingDistanceCalculator
    {
        void Initialize(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp);
        
        double CalculateDistance(ILayoutGraph graph, rndpec layer, IHierarchicDataProvider ldp, zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right);
        
        void Dispose(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp);
    }
    
    /// <summary>
    /// Prepare and Cleanup bracket the Reverse calls for single edges.
    /// </summary>
    public  interface IEdgeReversalStrategy
    {
        void Prepare(ILayoutGraph graph, IHierarchicDataProvider ldp);
        
        void Reverse(ILayoutGraph graph, IHierarchicDataProvider ldp, zaldaNia.jalsaTro.Algorithms.Edge edge);
        
        void Cleanup(ILayoutGraph graph, IHierarchicDataProvider ldp);
    }
    
    /// <summary>
    /// An indexed sequence of layers that can grow by Insert at a position and shrink by Remove;
    /// CreateInstance returns another ILayerList.
    /// </summary>
    public  interface ILayerList
    {
        int Size();
        
        rndpec GetLayer(int i);
        
        rndpec Insert(pqfeganse type, int position);
        
        void Remove(int index);
        
        ILayerList CreateInstance();
    }
    
    /// <summary>
    /// The shorter overloads of the below and above constraints omit minDistance and weight.
    /// RemoveConstraints takes only a node id.
    /// </summary>
    public  interface INodePlacementConstraints
    {
        object Memento
        {
            get;
        }
        
        void Dispose();
        
        trcejoslrgopcqka AddPlaceNodeBelowConstraint(object referenceId, object belowId);
        
        trcejoslrgopcqka AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
        
        trcejoslrgopcqka AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
        
        trcejoslrgopcqka AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
        
        trcejoslrgopcqka AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
        
        trcejoslrgopcqka AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
        
        trcejoslrgopcqka AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
        
        trcejoslrgopcqka AddPlaceNodeAtTopConstraint(object nodeId);
        
        trcejoslrgopcqka AddPlaceNodeAtBottomConstraint(object nodeId);
        
        void RemoveConstraints(object nodeId);
    }
    
    public  enum SelfLoopConsideration : sbyte
    {
        Never = 0,
        ConsiderForSelfLoops = 1,
        ConsiderForDrawing = 2,
        ConsiderForRouting = 3,
    }
    
    /// <summary>
    /// None is -1. The exact placement modes start at 4, apart from the incremental modes 0 and 1.
    /// </summary>
    public  enum IncrementalPlacementMode : sbyte
    {
        None = -1,
        LayerIncrementally = 0,
        SequenceIncrementally = 1,
        PlaceUsingExactCoordinates = 4,
        PlaceUsingExactSequenceCoordinates = 5,
        PlaceUsingExactLayerCoordinates = 6,
    }
    
    public  interface IHierarchicDataProvider
    {
        oatenqfeo GetNodeData(zaldaNia.jalsaTro.Algorithms.Node node);
        
        IEdgeLayoutInfo GetEdgeData(zaldaNia.jalsaTro.Algorithms.Edge edge);
    }
    
    public  interface IIncrementalPlacer
    {
        void PlaceNodes(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp);
    }
    
    public  interface IPlacementItemProcessor
    {
        void ProcessItems(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp, pqjnscclhscq itemFactory);
        
        void FinishItems(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp, pqjnscclhscq itemFactory);
    }
    
    /// <summary>
    /// Ordering rules within a layer, relative to a reference node or to the first or last
    /// position.
    /// </summary>
    public  interface INodeOrderConstraints
    {
        object Memento
        {
            get;
        }
        
        void Dispose();
        
        void AddPlaceBeforeConstraint(object referenceId, object beforeId);
        
        void AddPlaceAfterConstraint(object referenceId, object afterId);
        
        void AddOrderFirstConstraint(object nodeId);
        
        void AddOrderLastConstraint(object nodeId);
    }
    
    public  enum LayerEdgeType : sbyte
    {
        Normal = 0,
        SourceGroupNodeConnector = 1,
        TargetGroupNodeConnector = 2,
        GroupNodeInterconnector = 3,
        DirectSameLayerEdge = 4,
        NonDirectSameLayerEdge = 5,
        BorderEdge = 6,
    }
    
    /// <summary>
    /// Per-edge data read during hierarchic layout. FallbackUpperSameLayerEdge is its only settable
    /// member.
    /// </summary>
    public  interface IEdgeLayoutInfo
    {
        LayerEdgeType Type
        {
            get;
        }
        
        zaldaNia.jalsaTro.Algorithms.Node AssociatedNode
        {
            get;
        }
        
        zaldaNia.jalsaTro.Algorithms.Edge AssociatedEdge
        {
            get;
        }
        
        PortConstraint SourcePortConstraint
        {
            get;
        }
        
        zaldaNia.jalsaTro.Util.ICollection SourceCandidates
        {
            get;
        }
        
        PortConstraint TargetPortConstraint
        {
            get;
        }
        
        zaldaNia.jalsaTro.Util.ICollection TargetCandidates
        {
            get;
        }
        
        object SourceGroup
        {
            get;
        }
        
        object TargetGroup
        {
            get;
        }
        
        object Group
        {
            get;
        }
        
        bool Reversed
        {
            get;
        }
        
        bool UpperSameLayerEdge
        {
            get;
        }
        
        imjtdeqmblochgldhscp Context
        {
            get;
        }
        
        bool FallbackUpperSameLayerEdge
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Two entry points: initial layer assignment, and assignment that also takes an
    /// IDrawingDistanceCalculator.
    /// </summary>
    public  interface IIncrementalLayerer
    {
        void AssignInitialLayers(ILayoutGraph graph, IHierarchicDataProvider layoutDataProvider, ILayerList layers);
        
        void AssignLayersWithDistances(ILayoutGraph graph, IHierarchicDataProvider layoutDataProvider, ILayerList layers, IDrawingDistanceCalculator drawingDistanceCalculator);
    }
    
    public  interface IPlacementStage
    {
        void ProcessItems(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp, pqjnscclhscq itemFactory);
    }
    
    public  interface IPlacementRefiner
    {
        void RefinePlacement(ILayoutGraph graph, ILayerList layers, IHierarchicDataProvider ldp, pqjnscclhscq itemFactory);
    }
}
