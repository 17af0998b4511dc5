/*
 * Moves graph node centers through fisheye distortions: points near a center are spread apart by a
 * zoom factor, and points beyond an outer radius are shifted outward by a fixed amount so the
 * outer region keeps its shape. FisheyeZoomer stores zoom operations and, in DoLayout, passes each
 * node's position through all of them in the order they were added. The static helpers apply one
 * operation without any stored list. The radial zoom measures distance on an ellipse stretched by
 * a ratio, while the rectangular zoom distorts x and y separately with the same profile. The
 * remaining declarations are interfaces and enums with no logic of their own.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Transformer
{
	//
	// Applies fisheye zoom operations to the node positions of a graph.
	//
	public   class FisheyeZoomer:ILayouter
	{
		//The list of zooms to apply
		private zaldaNia.jalsaTro.Util.IList zooms;
		
		//
		// Construct a new FisheyeZoomer.
		//
		public  FisheyeZoomer()
		{
			// The list starts empty, so DoLayout before any Add call writes back the positions it
			// reads without transforming them.
			zooms = new ObjectList();
		}
		
		
		//
		// Add a new zoom operation.
		//
		public  virtual void  AddRadialZoom(zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center, double innerRadius, double outerRadius, double zoomFactor)
		{
			// The four-argument constructor passes ratio 1, so the measuring shape is a circle.
			zooms.Add(new RadialFisheyeZoom(center, innerRadius, outerRadius, zoomFactor));
		}
		
		//
		// Add a new zoom operation.
		//
		public  virtual void  AddRectangularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			// Zooms accumulate; each later zoom sees positions already moved by the earlier ones,
			// so the order of Add calls changes the result.
			zooms.Add(new RectangularFisheyeZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
		}
		
		//
		// This method checks whether this layouter is able to handle the
		// given graph.
		//
		public  virtual bool  CanLayout(LayoutGraph graph)
		{
			// Every graph is accepted, including an empty one, for which DoLayout simply does
			// nothing.
			return true;
		}
	
		//
		// This DoLayout method actually does the zooming.
		//
		public  virtual void  DoLayout(LayoutGraph graph)
		{
			// One coordinate holder is reused for all nodes, because each zoom's Transform changes
			// it in place and the loop reloads X and Y for every node.
			zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double pos = new zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.Ok)
			{
				pos.X = graph.GetX(nodes.Node);
				pos.Y = graph.GetY(nodes.Node);
				// Chaining matters: with two zooms of factor 2 sharing a center, a point at
				// distance 5 inside both inner radii ends at distance 20, not 10.
				for (int i = 0; i < zooms.Count; i++)
				{
					IZoomOperation zoom = (IZoomOperation) zooms.Get(i);
					zoom.Transform(pos);
				}
				// The result is written with SetCenter after all zooms, so no zoom sees another
				// node's moved position.
				graph.SetCenter(nodes.Node, pos.X, pos.Y);
				nodes.Next();
			}
		}
		
		
		//
		// Zooms all nodes of the specified graph using a radial zoom.
		//
		public static  void  ApplyRadialZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
		{
			// Wraps the coordinates in a YPoint and runs a single radial zoom with ratio 1; no
			// FisheyeZoomer instance or stored list is involved.
			Zoom(graph, new RadialFisheyeZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.YPoint(centerX, centerY), innerRadius, outerRadius, zoomFactor));
		}
		
		//
		// Zooms all nodes of the specified graph using a zoom rectangle.
		//
		public static  void  ApplyRectangularZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			Zoom(graph, new RectangularFisheyeZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.YPoint(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
		}
        //
		// Zooms all nodes of the specified graph using the specified zoom
		//
		public static  void  Zoom(LayoutGraph graph, IZoomOperation zoom)
		{
			// Same per-node loop as DoLayout, but with exactly one operation.
			zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double pos = new zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.Ok)
			{
				pos.X = graph.GetX(nodes.Node);
				pos.Y = graph.GetY(nodes.Node);
				zoom.Transform(pos);
				
				graph.SetCenter(nodes.Node, pos.X, pos.Y);
				nodes.Next();
			}
		}
		
		//
		// Zoom Implementation.
		//
		private sealed class RadialFisheyeZoom : IZoomOperation
		{
			private zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			/// <summary>
			/// Derived once in the constructor from the radii and zoom factor. Every field is
			/// private and set only there, so the derived values always match the inputs.
			/// </summary>
			private double curvature;
			private double offset;
			private double ratio;

			//
			// Construct a new RadialFisheyeZoom.
			//
			public RadialFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center, double innerRadius, double outerRadius, double zoomFactor):this(center, innerRadius, outerRadius, 1, zoomFactor)
			{
			}
	
			//
			// Construct a new RadialFisheyeZoom.
			//
			public RadialFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.zoomFactor = zoomFactor;
				this.ratio = ratio;
				
				// Curvature makes the middle band bend smoothly. Its slope is zoomFactor at
				// innerRadius and falls to exactly 1 at outerRadius. Example: inner 10, outer 30,
				// factor 2 gives (2-1)/(2*20) = 0.025.
				this.curvature = (zoomFactor - 1)/(2 * (outerRadius - innerRadius));
				// Offset is the zoomed distance at outerRadius, so the outer formula starts where
				// the middle one ends. With inner 10, outer 30, factor 2, curvature 0.025: 2*30 -
				// 0.025*400 = 50.
				this.offset = zoomFactor * outerRadius - curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
		
			//
			// Zoom Implementation for a radial zoom.
			//
			public   void  Transform(zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double position)
			{
				double xoffset = position.X - center.X;
				// Dividing y by ratio makes the shape an ellipse. With ratio 2, a point 20 above
				// the center counts as offset 10, so the region reaches twice as far vertically.
				double yoffset = (position.Y - center.Y)/ratio;
				double r = System.Math.Sqrt(xoffset * xoffset + yoffset * yoffset);
				
				// A point at the center has no direction to scale along, and dividing by r below
				// would divide by zero; it is left unchanged.
				if (r == 0)
					return ;
				
				double factor;
				// Distance profile, traced with inner 10, outer 30, factor 2 and offset 50: r=5
				// gives 10; r=20 gives 40 - 100*0.025 = 37.5; r=40 gives 50 + 10 = 60. Everything
				// past the outer radius moves out by offset - outerRadius = 20.
				if (r < innerRadius)
					factor = r * zoomFactor;
				else if (r < outerRadius)
					factor = r * zoomFactor - (r - innerRadius) * (r - innerRadius) * curvature;
				else
					factor = offset + r - outerRadius;
					
				// Scaling the offset vector by factor/r keeps the direction from the center and
				// sets the new scaled distance to factor.
				position.X = center.X + xoffset * factor / r;
				position.Y = center.Y + ratio * yoffset * factor / r;
			}
		}
		
		
		//
		// Zoom Implementation.
		//
		private sealed class RectangularFisheyeZoom : IZoomOperation
		{
			private zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center;
			private double ratio;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			private double curvature;
			private double offset;

			//
			// Construct a new RectangularFisheyeZoom.
			//
			public RectangularFisheyeZoom(zaldaNia.jalsaTro.Algorithms.Geometry.YPoint center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.ratio = ratio;
				this.zoomFactor = zoomFactor;
				
				// Same curvature and offset formulas as the radial zoom, so one distance value
				// gives the same result in both classes.
				this.curvature = (zoomFactor - 1)/(2 * (outerRadius - innerRadius));
				this.offset = zoomFactor * outerRadius - curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
		
			//
			// Zoom Implementation for a rectangle zoom
			//
			public   void  Transform(zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double position)
			{
				// The two axes do not interact: moving a point horizontally never changes its new
				// y, and the reverse also holds.
				double xoffset = position.X - center.X;
				double yoffset = position.Y - center.Y;
				
				// The profile works on non-negative distances; the sign is restored when the new x
				// is written.
				double xRadius = System.Math.Abs(xoffset);
				
				double factor;
				// When the x offset is zero the x coordinate stays at the center, while y is still
				// zoomed below.
				if (xRadius == 0)
					factor = 0;
				else if (xRadius < innerRadius)
					factor = xRadius * zoomFactor;
				else if (xRadius < outerRadius)
					factor = xRadius * zoomFactor - (xRadius - innerRadius) * (xRadius - innerRadius) * curvature;
				else
					factor = offset + xRadius - outerRadius;
				
				// Factor is a distance, so the sign of the original offset is applied again to
				// keep the point on the same side of the center. An offset of exactly zero gives
				// factor 0, so x stays at the center value.
				position.X = center.X + (xoffset > 0 ? factor : -factor);

				// Unlike the radial zoom, ratio multiplies the y distance here, and the result is
				// divided back below. A y offset of zero gives factor 0, so y returns to the center
				// value.
				double yRadius = System.Math.Abs(yoffset) * ratio;
				
				// No separate zero case is needed here. A zero yRadius gives factor 0 in either of
				// the first two branches, as long as outerRadius is greater than zero. Example
				// with center (0,0), inner 10, outer 30, factor 2, ratio 2: point (-20, 5) has x
				// distance 20, which becomes 37.5, so x = -37.5. Its y distance 10 falls in the
				// middle branch and gives 20.
				if (yRadius < innerRadius)
					factor = yRadius * zoomFactor;
				else if (yRadius < outerRadius)
					factor = yRadius * zoomFactor - (yRadius - innerRadius) * (yRadius - innerRadius) * curvature;
				else
					factor = offset + yRadius - outerRadius;

				// Dividing by ratio ends the example at y = 20/2 = 10. The sign is applied before
				// the division, so points below the center stay below it.
				position.Y = center.Y + (yoffset > 0 ? factor : -factor) / ratio;
			}
		}
		
		//
		// This interface is used to zoom a node position.
		//
		public  interface IZoomOperation
		{
		
			/// <summary>
			/// Changes the given position in place instead of returning a new point; callers read X
			/// and Y back from the same object afterward.
			/// </summary>
			void  Transform(zaldaNia.jalsaTro.Util.Geom.CoordinateHolder.Double position);
		}
	}
}
namespace zaldaNia.jalsaTro.Algorithms
{
	public   interface INodeMap:IDataMap
	{
		/// <summary>
		/// Per-node storage with untyped, bool, double and int accessors.
		/// </summary>
		void  Set(object node, object value);
		object  Get(object node);
		
		void  SetBool(object node, bool value);
		bool  GetBool(object key);
		
		void  SetDouble(object node, double value);
		double  GetDouble(object node);
		
		void  SetInt(object node, int value);
		int  GetInt(object node);
	}

	public   interface INodeCursorSource
	{
		INodeCursor Nodes(Graph graph);
	}

	/// <summary>
	/// After has value 0, so an uninitialized InsertionSide is After.
	/// </summary>
	public enum InsertionSide : int
	{
		Before = 1, 
		After = 0
	}

	public   interface IEdgeVisitor
	{
		void  Visit(EdgeEventArgs e);
	}

	public   interface IEdgeMap:IDataMap
	{
	
		void  Set(object edge, object value);
		
		object  Get(object edge);
		void  SetBool(object edge, bool value);
		bool  GetBool(object edge);
		void  SetDouble(object edge, double value);
		
		double  GetDouble(object edge);
		void  SetInt(object edge, int value);
		
		int  GetInt(object edge);
	}

	/// <summary>
	/// Cursor protocol as FisheyeZoomer uses it: test Ok, read the current item, then call Next
	/// until Ok is false.
	/// </summary>
	public   interface ICursor
	{
		bool  Ok{get;}
		
		void  Next();
		void  Reset();
		void  Invalidate();
		void  Remove();
		object  Current{get;}
		int  Size{get;}
	}

	public   interface IDataAcceptor
	{
		void  Set(object dataHolder, object value);
		void  SetInt(object dataHolder, int value);
		void  SetDouble(object dataHolder, double value);
		void  SetBool(object dataHolder, bool value);
	}

	public   interface IDataProvider
	{
		
		zaldaNia.jalsaTro.Util.IIterator GetSources();
		
		zaldaNia.jalsaTro.Util.IIterator GetTargets();
		
		object GetSource(object edgeObject);
		object  GetTarget(object edgeObject);
		IDataGetter GetDataProvider(object dataKey);
		object[] DataProviderKeys{get;}
	}

	/// <summary>
	/// Both equals Predecessor | Successor (1 | 2) in value.
	/// </summary>
	public enum AdjacencyType : sbyte
	{
		Predecessor = 1, 
		Successor = 2, 
		Both = 3
	}

	/// <summary>
	/// The zoom loops in FisheyeZoomer read Node while Ok is true and advance with Next.
	/// </summary>
	public   interface INodeCursor:ICursor
	{
		Node Node{get;}
		void  CyclicNext();
		void  CyclicPrev();
	}

	public   interface IDataGetter
	{
		object  Get(object dataHolder);
		int  GetInt(object dataHolder);
		double  GetDouble(object dataHolder);
		bool  GetBool(object dataHolder);
	}

	public   interface IEdgeCursor:ICursor
	{
		Edge Edge{get;}
		void  CyclicNext();
		void  CyclicPrev();
	}
	
	/// <summary>
	/// Removal and change events come in Pre/Post pairs with consecutive values, and each Pre value
	/// is even.
	/// </summary>
	public enum GraphEventType : sbyte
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
		PostEvent = 13
	}
}
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	public   interface IBoundable
	{
		AxisAlignedBox BoundingBox{get;}
	}
	
	public   interface ILineSegmentCursor:ICursor
	{
		LineSegment LineSegment{get;}
	}

	public   interface IPointCursor:ICursor
	{
		YPoint Point{get;}
	}
}
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Unlike the int and double queues, this one offers Size() and has no Dispose.
	/// </summary>
	public   interface IObjectPriorityQueue
	{
		
		void  Add(Node v, object priority);
		void  Update(Node v, object priority);
		Node RemoveMin();
		
		Node Min{get;}
		
		void  Clear();
		bool  Contains(Node v);
		
		object  GetPriority(Node v);

		bool  Empty{get;}
		
		int  Size();
	}

	public   interface IIntPriorityQueue
	{
		bool  Empty{get;}
		bool  Contains(Node n);
		void  Add(Node n, int priority);
		
		Node Min{get;}
		
		Node RemoveMin();
		
		void  Update(Node n, int priority);
		void  Clear();
		
		
		int  GetPriority(Node n);
		void  Dispose();
	}

	public   interface IDoublePriorityQueue
	{
            bool Empty{get;}
            bool Contains(Node n);
            void Add(Node n, double priority);
            Node RemoveMin();
            Node Min{get;}
            void Update(Node n, double priority);
            void Clear();
            double GetPriority(Node n);
            void Dispose();
	}
	
	public   interface IIntValueSetter
	{
		/// <summary>
		/// Write-only property; implementers receive a value but provide no way to read it back.
		/// </summary>
		int Value {set;}
	}
}
namespace zaldaNia.jalsaTro.Layout
{
	[Flags()]
	public enum EdgeLabelPlacement:sbyte
	{
		AtSource = 1, 
		AtTarget = 2, 
		AtCenter = 4, 
		/// <summary>
		/// AlongEdgeMask is 1|2|4 = 7 and selects the position along the edge. OnSideOfEdgeMask
		/// below is 8|16|32 = 56 and selects the side. Anywhere is 0, so it has no bits in either
		/// mask.
		/// </summary>
		AlongEdgeMask = (AtSource | AtTarget | AtCenter), 
		OnEdge = 8, 
		LeftOfEdge = 16, 
		RightOfEdge = 32, 
		OnSideOfEdgeMask = (OnEdge | LeftOfEdge | RightOfEdge), 
		Anywhere = 0
	}
	
	public   interface IEdgeLayout
	{
		
		int PointCount();
		
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint GetPoint(int index);
		
		void  SetPoint(int index, double x, double y);
		
		void  AddPoint(double x, double y);
		
		void  ClearPoints();
		
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint SourcePoint{get;set;}
		
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint TargetPoint{get;set;}
	}

	public enum TextAlignment:int
	{
		Leading = 1, 
		Trailing = 2, 
		Justified = 3, 
		Center = 4
	}

	[Flags()]
	public enum PackingStyle:sbyte
	{
		None = 0, 
		Rows = 1, 
		SingleRow = 2, 
		/// <summary>
		/// Style values 1 to 7 share bits (SingleColumn 3 is Rows|SingleRow), so they act as one
		/// number inside the low five bits picked out by Mask = 31. The modifiers 32 and 64 lie
		/// above that mask.
		/// </summary>
		SingleColumn = 3, 
		PackedRectangle = 4, 
		PackedCompactRectangle = 5, 
		PackedCircle = 6, 
		PackedCompactCircle = 7, 
		Mask = 31, 
		ModifierAsIs = 32, 
		ModifierNoOverlap = 64
	}

	/// <summary>
	/// FisheyeZoomer implements this: CanLayout reports whether the graph is accepted, and DoLayout
	/// changes the graph's positions in place.
	/// </summary>
	public   interface ILayouter
	{
		bool CanLayout(LayoutGraph graph);
		void  DoLayout(LayoutGraph graph);
	}

	[Flags()]
	public enum AlignmentPosition:int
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
		/// SandwichMask 33 is North|South. SidesMask 57 is North|East|West|South. CornerMask 198 is
		/// the four diagonal values. EightPosMask 255 covers the first eight values, and
		/// InternalMask 130816 covers Center through BottomRight.
		/// </summary>
		SandwichMask = 33, 
		InternalMask = 130816, 
		SidesMask = 57, 
		CornerMask = 198, 
		EightPosMask = 255
	}

	[Flags()]
	public enum DistanceMode:sbyte
	{
		Absolute = 1,
		RelativeToEdgeFlow = 2
	}

	public   interface ILabelModel
	{
		object DefaultParameter{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle GetLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, INodeLayout nodeLayout, object param);
		zaldaNia.jalsaTro.Algorithms.ItemList CreateParameter(INodeLabelLayout nl, INodeLayout nodeLayout);
		object FindParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, INodeLayout nodeLayout);
	}

	[Flags()]
	public enum RotationDirection:sbyte
	{
		Clockwise = 1, 
		CounterClockwise = 2
	}

	public enum LabelAnchor:sbyte
	{
		Center = 1, 
		UpperLeft = 2
	}

	[Flags()]
	public enum SemiMode:sbyte
	{
		/// <summary>
		/// No member has value 0, so the default value of this enum is not a named member; the same
		/// holds for DistanceMode and RotationDirection.
		/// </summary>
		None = 1, 
		Semi = 2
	}

	public enum PortSide:sbyte
	{
		Any = 0, 
		North = 1, 
		South = 2, 
		East = 4, 
		West = 8
	}

	public   interface ILabelOffsetCalculator
	{
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint GetOffsetPoint(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}
	
	public enum LabelPlacementMode:sbyte
	{
		Center = 0, 
		Side = 1, 
		SingleSide = 2
	}
	
	public enum GroupMode:sbyte
	{
		IgnoreGroups = 0, 
		OnlyGroups = 1, 
		Mixed = 2
	}
	
	[Flags()]
	public enum SideFlags:int
	{
		North = 1, 
		East = 4, 
		West = 8, 
		South = 2, 
		WithTheFlow = 16, 
		AgainstTheFlow = 32, 
		LeftInFlow = 64, 
		RightInFlow = 128, 
		/// <summary>
		/// Any = 255 sets all eight bits, from North through RightInFlow.
		/// </summary>
		Any = 255
	}
	
	public   interface INodeLabelLayout:ILabelLayout
	{
		ILabelModel LabelModel{get;}
	}

	[Flags()]
	public enum HeadTailPlacement:int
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
		/// TwoPos 18 is Head|Tail. Centered repeats Center's value 128. SixPos 63 combines the six
		/// head and tail values, and ThreeCenter 448 combines Scenter, Center and Tcenter.
		/// PathPlacement below uses identical values.
		/// </summary>
		TwoPos = 18, 
		Centered = 128, 
		SixPos = 63, 
		ThreeCenter = 448
	}

	public   interface IEdgeLabelLayout:ILabelLayout
	{
		IEdgeLabelModel LabelModel{get;}
		EdgeLabelOwner Owner{get;}
	}

	public   interface ILabelLayout
	{
		zaldaNia.jalsaTro.Algorithms.Geometry.AxisAlignedBox Box{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox{get;}
		object UserData{get;set;}
	}

	public   interface INodeLayout
	{
		double X{get;}
		double Y{get;}
		double Width{get;}
		double Height{get;}
		void  SetLocation(double x, double y);
		void  SetSize(double width, double height);
	}

	public enum CornerStyle:sbyte
	{
		Orthogonal = 0, 
		Rounded = 1
	}
	
	public   interface ILayoutGraphAdapter
	{
		
		INodeLayout GetNodeLayout(object node);
		
		IEdgeLayout GetEdgeLayout(object edge);
		
		INodeLabelLayout[] GetNodeLabels(object node);
		
		IEdgeLabelLayout[] GetEdgeLabels(object edge);
		
		zaldaNia.jalsaTro.Util.Geom.Rectangle GetBounds();
	}

	public enum LabelSideMode:sbyte
	{
		Center = 0, 
		Side = 1
	}

	[Flags()]
	public enum PathPlacement:int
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

	public   interface IEdgeLabelModel
	{
		object DefaultParameter{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle GetLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);
		zaldaNia.jalsaTro.Algorithms.ItemList CreateParameter(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
		object FindParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}

	public   interface ILayouterWrapper:ILayouter
	{
		ILayouter CoreLayouter{get;set;}
	}

	public enum Direction:sbyte
	{
		Up = 2, 
		Down = 0, 
		Left = 3, 
		Right = 1, 
		/// <summary>
		/// None is -1, outside the 0 to 3 range of the four directions; the default value of this
		/// enum is Down.
		/// </summary>
		None = -1
	}

	[Flags()]
	public enum FlowDirections:int
	{
		None = 0, 
		TopToBottom = 1, 
		RightToLeft = 2, 
		BottomToTop = 4, 
		LeftToRight = 8
	}

	public enum LayoutOrientation:sbyte
	{
		/// <summary>
		/// The numbers do not follow declaration order: BottomToTop is 2 and RightToLeft is 3.
		/// </summary>
		TopToBottom = 0, 
		LeftToRight = 1, 
		RightToLeft = 3, 
		BottomToTop = 2
	}

	public enum LabelReference:sbyte
	{
		Center = 0, 
		Tail = 1, 
		Head = 2, 
		Left = 3, 
		Right = 4
	}
	
	public   interface ICandidateScorer
	{
		double Score(LabelCandidate candidate);
	}

	[Flags()]
	public enum EdgeDistanceMode:sbyte
	{
		RelativeToEdgeFlow = 1, 
		AbsoluteWithLeftInNorth = 2,
		AbsoluteWithRightInNorth = 4
	}
}
namespace zaldaNia.jalsaTro.Layout.Circular
{
	public enum CircularStyle:sbyte
	{
		Cycle = 0, 
		Disk = 1, 
		Organic = 2
	}

	public enum CircularGroupingStyle:sbyte
	{
		BccCompact = 0, 
		BccIsolated = 1, 
		CircularCustomGroups = 2, 
		SingleCycle = 3
	}
}
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	public enum VerticalAlignment:int
	{
		Top = -1, 
		Center = 0, 
		Bottom = 1
	}

	public enum SexSortOrder:int
	{
		DoNotSortBySex = 0, 
		FemaleFirst = 1, 
		FemaleAlwaysFirst = 2, 
		MaleFirst = 3, 
		MaleAlwaysFirst = 4
	}
}
namespace zaldaNia.jalsaTro.Layout.Grouping
{
	public enum GroupEdgeStyle:sbyte
	{
		Adopt = 0, 
		Orthogonal = 3,
		Straightline = 4
	}

	public   interface IGroupBoundsCalculator
	{
		zaldaNia.jalsaTro.Util.Geom.GeomBounds CalculateBounds(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.NodeList children);
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public   interface ILayerCostCalculator
	{
		int CalculateCost(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layer, zaldaNia.jalsaTro.Algorithms.EdgeList reversedEdges);
	}

	public   interface IPhaseStateful
	{
		object CreateMemento();
		
		object Memento{get;set;}

		/// <summary>
		/// Apply receives the phase and a flag saying whether to use the stored memento;
		/// IsApplicable reports whether a phase concerns the implementer.
		/// </summary>
		void  Apply(LayoutPhase phase, bool useMemento);
		bool IsApplicable(LayoutPhase phase);
	}

	public enum RerankingMode:sbyte
	{
		NoReranking = 0, 
		DownShift = 1, 
		TightTree = 2
	}

	public enum CompactionMode:sbyte
	{
		Compact = 0, 
		Topmost = 1
	}

	public enum LayoutMode:sbyte
	{
		Incremental = 0, 
		FromScratch = 1
	}

	public enum LayeringStrategy:sbyte
	{
		Pendulum = 0, 
		LinearSegments = 1, 
		Polyline = 2, 
		Tree = 3, 
		Simplex = 4, 
		MedianSimplex = 5
	}

	public enum LayoutPhase:sbyte
	{
		Layering = 1, 
		Sequencing = 2
	}

	public   interface ILayerSequencer
	{
		void  Sequence(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.NodeList[] layerLists, zaldaNia.jalsaTro.Algorithms.IDataGetter layerID);
		/// <summary>
		/// Configuration is write-only: distances and the dummy map are set before Sequence is
		/// called and cannot be read back through this interface.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.INodeMap DummyMap{set;}
		double MinimalNodeDistance{set;}
		double MinimalEdgeDistance{set;}
		double MinimalMultiEdgeDistance{set;}
		double MinimalLayerDistance{set;}
	}
	
	public enum SortingHeuristic:sbyte
	{
		Barycenter = 0, 
		Median = 1
	}

	public enum LayeringMode:sbyte
	{
		HierarchicalTopmost = 0, 
		HierarchicalOptimal = 1, 
		HierarchicalTightTree = 2, 
		HierarchicalDownshift = 3, 
		Bfs = 4, 
		FromSketch = 5, 
		UserDefined = 6, 
		/// <summary>
		/// Unknown is -1; an uninitialized LayeringMode is HierarchicalTopmost, which has value 0.
		/// </summary>
		Unknown = -1
	}

	public enum EdgeRouteStyle:sbyte
	{
		Polyline = 0, 
		Orthogonal = 1
	}

	public   interface ILayerAssigner
	{
		/// <summary>
		/// Fills layerID for the nodes of g and returns one NodeList per layer.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.NodeList[] AssignLayers(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layerID, int maxLayer);
	}

	public enum PortAlignment:sbyte
	{
		Top = 18, 
		Center = 66, 
		Bottom = 34
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public   interface IIncrementalLayouter
	{
		void  Insert(LayoutGraph graph, IGraphInfoProvider layoutDataProvider, ILayerList layers);
		void  LayoutWithDrawingDistance(LayoutGraph graph, IGraphInfoProvider layoutDataProvider, ILayerList layers, ISequenceCostModel drawingDistanceCalculator);
	}

	public   interface IHierarchicGraphEditor
	{
		/// <summary>
		/// The bool parameter chooses between the source and target side of an edge when looking up
		/// layers, proxies and copied edge ends.
		/// </summary>
		ILayer GetLayerAt(bool source, int index);
		ILayer GetNeighborLayer(bool source, int index);
		void  SetLayerEdges(ILayer layer, bool useInEdges);
		zaldaNia.jalsaTro.Algorithms.EdgeList GetEdgeChain(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void  RegisterEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void  RemoveDummy(zaldaNia.jalsaTro.Algorithms.Node dummyNode);
		void  RemoveLabelNode(zaldaNia.jalsaTro.Algorithms.Node labelNode);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, BorderData laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Edge GetProxiedEdge(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge, BorderData sld);
		void  ReleaseProxyNode(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		zaldaNia.jalsaTro.Algorithms.Node GetOrCreateGroupNode(ILayer layer, object groupId);
		zaldaNia.jalsaTro.Algorithms.Node CreateEdgeDummy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateEdgeDummy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, BorderData laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Node CreateBlockNode(ILayer layer, zaldaNia.jalsaTro.Util.Geom.GeomBounds.Double size, zaldaNia.jalsaTro.Algorithms.Edge[] edges);
		void  RemoveDistanceNode(zaldaNia.jalsaTro.Algorithms.Node distanceNode);
		zaldaNia.jalsaTro.Algorithms.Edge MoveEdgeEnds(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge CopyEdgeWithEnds(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge MergeEdges(zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, zaldaNia.jalsaTro.Algorithms.Edge representative);
		zaldaNia.jalsaTro.Algorithms.Edge ConnectToProxy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy);
		zaldaNia.jalsaTro.Algorithms.Edge GetOriginalEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node FindDummyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Edge GetIncomingEdge(zaldaNia.jalsaTro.Algorithms.Node node);
		INodeLayoutInfo GetNodeData(zaldaNia.jalsaTro.Algorithms.Node node);
		INodeLayoutInfo AddProxyData(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node proxy, zaldaNia.jalsaTro.Algorithms.Edge edge);
		INodeLayoutInfo GetEdgeData(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge);
		INodeLayoutInfo GetEdgeData(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, BorderData laneDescriptor);
		INodeLayoutInfo GetGroupData(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupProxy(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayer layer, sbyte type);
		zaldaNia.jalsaTro.Algorithms.Node CreateNode();
		IEdgeLayoutInfo GetEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		IEdgeLayoutInfo GetEdgeLabelInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		IEdgeLayoutInfo GetEdgeSpanInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void  RemoveSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge sameLayerEdge);
		IEdgeLayoutInfo GetPortInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, PortConstraint pc);
		IEdgeLayoutInfo GetGroupInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, object sgId, object tgId);
		zaldaNia.jalsaTro.Algorithms.Edge FindOrCreateEdge(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupDummy(zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge e);
	}

	public enum ReductionMode:int
	{
		None = 0, 
		Maximal = 1
	}
}
