namespace zaldaNia.jalsaTro.Layout.Transformer {
using zaldaNia.jalsaTro;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using System;
   
   /// <summary>
   /// A layouter that moves the node centers of a graph according to
   /// a set of registered fisheye zooms.
   /// </summary>
   public class FisheyeTransformer : ILayouter {
      /// <summary>
      /// Zooms run in the order they were added; each one works on the position the previous one
      /// produced.
      /// </summary>
      private zaldaNia.jalsaTro.Util.IList zooms;
      
      /// <summary> Instantiates a new FisheyeTransformer </summary>
      public FisheyeTransformer() {
         zooms = new ObjectList();
      }
      
      /// <summary> Registers a new circular zoom function with the transformer. </summary>
      /// <param name="center">The absolute coordinates where the zoom takes place.</param>
      /// <param name="innerRadius">The radius of the area that is scaled by <code>zoomFactor</code>.</param>
      /// <param name="outerRadius">The radius up to which the zoom fades out.</param>
      /// <param name="zoomFactor">The scale factor of zoom.</param>
      public virtual void AddCircularZoom(Point2D center,
                         double innerRadius,
                         double outerRadius,
                         double zoomFactor) 
      {
         zooms.Add(new CircularZoom(center, innerRadius, outerRadius, zoomFactor));
      }
      
      /// <summary> Registers a new rectangular zoom function with the transformer. </summary>
      /// <param name="center">The absolute coordinates where the zoom takes place.</param>
      /// <param name="innerRadius">The radius of the area that is scaled by <code>zoomFactor</code>.</param>
      /// <param name="outerRadius">The radius up to which the zoom fades out.</param>
      /// <param name="ratio">The factor applied to vertical offsets.</param>
      /// <param name="zoomFactor">The scale factor of zoom.</param>
      public virtual void AddRectangularZoom(Point2D center,
                           double innerRadius,
                           double outerRadius,
                           double ratio, 
                           double zoomFactor) 
      {
         zooms.Add(new RectangularZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
      }
      
      /// <summary> Checks the preconditions. </summary>
      /// <returns>Always returns true</returns>
      public virtual bool AcceptsGraph(LayoutGraph graph) {
         // Every graph is accepted; an empty graph leaves the node loop with nothing to do.
         return true;
      }
      /// <summary> Executes the zoom. </summary>
      public virtual void ApplyLayout(LayoutGraph graph) {
         // One point buffer is reused for all nodes; each zoom changes it in place, so it is
         // reloaded from the graph for every node.
         zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double cp = new zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double();
         for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next()) {
            cp.X = graph.GetCenterX(nc.Node);
            cp.Y = graph.GetCenterY(nc.Node);
            // Later zooms see already shifted coordinates, so changing the order of registrations
            // changes the result.
            for (int i = 0; i < zooms.Count; i++) {
               ((IZoom)zooms.Get(i)).Apply(cp);
            }
            // Only node centers move; edge points and node sizes are left unchanged by this
            // layouter.
            graph.SetCenter(nc.Node, cp.X, cp.Y);
         }
      }
      /// <summary> Performs a circular zoom on the graph. </summary>
      /// <param name="graph">the graph to apply the zoom on.</param>
      /// <param name="centerX">The horizontal position of the zoom's center</param>
      /// <param name="centerY">The vertical position of the zoom's center</param>
      /// <param name="innerRadius">The radius of the area scaled by the zoom factor</param>
      /// <param name="outerRadius">The radius of the affected area</param>
      /// <param name="zoomFactor">The zoom factor.</param>
      public static void ZoomCircular(LayoutGraph graph,
                  double centerX, 
                  double centerY,
                  double innerRadius,
                  double outerRadius,
                  double zoomFactor)
      {
         Zoom(graph, new CircularZoom(new Point2D(centerX, centerY), innerRadius, outerRadius, zoomFactor));
      }
      /// <summary> Performs a rectangular zoom on the graph. </summary>
      /// <param name="graph">the graph to apply the zoom on.</param>
      /// <param name="centerX">The horizontal position of the zoom's center</param>
      /// <param name="centerY">The vertical position of the zoom's center</param>
      /// <param name="innerRadius">The radius of the area scaled by the zoom factor</param>
      /// <param name="outerRadius">The radius of the affected area</param>
      /// <param name="ratio">The factor applied to vertical offsets.</param>
      /// <param name="zoomFactor">The zoom factor.</param>
      public static void ZoomRectangular(LayoutGraph graph,
                  double centerX, 
                  double centerY,
                  double innerRadius,
                  double outerRadius,
                  double ratio,
                  double zoomFactor)
      {
         Zoom(graph, new RectangularZoom(new Point2D(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
      }
      /// <summary> Performs the passed zoom operation on the graph. </summary>
      /// <param name="graph">the graph to be modified</param>
      /// <param name="zoom">the zoom to be applied on the graph</param>
      public static void Zoom(LayoutGraph graph, IZoom zoom) {
         // The same in-place buffer pattern as ApplyLayout, with a single zoom applied directly,
         // without registering it.
         zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double pos = new zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double();
         
       for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid;  nc.Next()) {
            pos.X = graph.GetCenterX(nc.Node);
            pos.Y = graph.GetCenterY(nc.Node);
            zoom.Apply(pos);
            graph.SetCenter(nc.Node, pos.X, pos.Y);
         }
      }
      
      /// <summary> Describes a zoom function. </summary>
      public interface IZoom {
         /// <summary> Performs the zoom on the specified position. </summary>
         void Apply(zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double position);
      }
      
      /// <summary> An implementation of the zoom interface that
      /// performs a smooth transition between the zoomed inner area
      /// and the shifted outer area, based on the distance to the center.
      /// </summary>
      private sealed class CircularZoom : IZoom {
         private Point2D center;
         private double innerRadius;
         private double outerRadius;
         private double zoomFactor;
         private double ratio;
         private double slope;
         private double yOffset;
         
         /// <summary>
         /// A circular zoom is the general elliptic form with vertical ratio 1.
         /// </summary>
         public CircularZoom(Point2D center,
                  double innerRadius,
                  double outerRadius, double zoomFactor) : this(center, innerRadius, outerRadius, 1.0, zoomFactor) {
         }
         
         public CircularZoom(Point2D center, double innerRadius, double outerRadius,
                  double ratio, double zoomFactor) {
            this.center = center;
            
            this.innerRadius = innerRadius;
            this.outerRadius = outerRadius;
            this.zoomFactor = zoomFactor;
            this.ratio = ratio;
            // Quadratic fade coefficient: the band [innerRadius, outerRadius) subtracts (r -
            // innerRadius)^2 * slope from r * zoomFactor, so at r = outerRadius the band's
            // derivative is zoomFactor - 2 * slope * (outerRadius - innerRadius) = 1, matching the
            // unit slope outside. Example: inner 50, outer 150, factor 3 gives slope 2 / 200 =
            // 0.01. Equal radii divide by zero, giving an infinite or NaN slope.
            slope = (zoomFactor - 1.0) / (2 * (outerRadius - innerRadius));
            // Zoomed radius at r = outerRadius, so the outer branch r + yOffset - outerRadius
            // joins the band without a jump. With inner 50, outer 150, factor 3: 3 * 150 - 0.01 *
            // 100 * 100 = 350, so a point at r = 200 maps to 400. Despite its name this is a
            // radius, not a vertical offset.
            yOffset = zoomFactor * outerRadius - slope * (outerRadius - innerRadius) * (outerRadius - innerRadius);
         }
         
         /// <summary> Performs the zoom on the specified position. </summary>
         public void Apply(zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double position) {
            double xOffset = position.X - center.X;
            // Dividing by ratio turns an ellipse with vertical semi-axis ratio * radius into a
            // circle, so one radial test covers both axes; a ratio of zero gives infinite or NaN
            // offsets. The public circular entry points always pass ratio 1.
            double yOffset = (position.Y - center.Y) / ratio;
            double r = System.Math.Sqrt(xOffset * xOffset + yOffset * yOffset);
            
            // A point exactly at the center stays put; without this check the division by r below
            // would produce NaN coordinates.
            if (r != 0) {
               double zoomedRadius;
               if (r < innerRadius) {
                  zoomedRadius = r * zoomFactor;
               } else if (r >= outerRadius) {
                  zoomedRadius = r + this.yOffset - outerRadius;
               } else { // innerRadius <= r < outerRadius
                  // Innermost point of the band, r = innerRadius, gives innerRadius * zoomFactor,
                  // matching the inner branch, so magnification is continuous at the inner edge.
                  zoomedRadius = r * zoomFactor - ((r - innerRadius) * (r - innerRadius) * slope);
               }
               
               // The direction from the center is kept and only the distance changes, so nodes
               // move outward or inward along their own ray.
               position.X = this.center.X + xOffset * zoomedRadius / r;
               // Multiplying by ratio undoes the division above, putting the result back into the
               // original elliptic coordinates.
               position.Y = this.center.Y + ratio * yOffset * zoomedRadius / r;
            }
         }
      }
      
      private sealed class RectangularZoom : IZoom {
         private Point2D center;
         private double innerRadius;
         private double outerRadius;
         private double zoomFactor;
         private double ratio;
         
         private double slope;
         
         private double yOffset;
         public RectangularZoom(Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
            this.center = center;
            this.innerRadius = innerRadius;
            this.outerRadius = outerRadius;
            this.ratio = ratio;
            this.zoomFactor = zoomFactor;
            // Same fade coefficient as the circular zoom, applied on each axis separately, so the
            // rectangular zoom scales x and y independently instead of along a ray.
            slope = (zoomFactor - 1.0) / (2 * (outerRadius - innerRadius));
            // Mapped offset at exactly outerRadius, so the outer branch continues the band with
            // unit slope. It is a distance, not a vertical position.
            yOffset = zoomFactor * outerRadius - slope * (outerRadius - innerRadius) * (outerRadius - innerRadius);
         }
         
         public void Apply(zaldaNia.jalsaTro.Util.Geom.GeomPoint.Double position) {
            double xOffset = position.X - center.X;
            double yOffset = position.Y - center.Y;
            double absXOffset = System.Math.Abs(xOffset);
            
            // Only a node on the center itself is returned unchanged; a node on the vertical line
            // through the center keeps its x and still has its y zoomed.
            if (absXOffset == 0 && yOffset == 0) {
               return ;
            }
            double xZoomedOffset;
            if (absXOffset < innerRadius) {
               xZoomedOffset = absXOffset * zoomFactor;
            } else if (absXOffset < outerRadius) {
               xZoomedOffset = absXOffset * zoomFactor - ((absXOffset - innerRadius) * (absXOffset - innerRadius) * slope);
            } else {
               xZoomedOffset = this.yOffset + absXOffset - outerRadius;
            }
            // The mapping uses the absolute offset, so the sign is put back here, making the zoom
            // symmetric about the center.
            position.X = this.center.X + ((xOffset > 0)?xZoomedOffset:-xZoomedOffset);
            // The variable is reused for the vertical distance. Multiplying by ratio, where the
            // circular zoom divides, makes the vertical extent of the zoom radius / ratio.
            absXOffset = System.Math.Abs(yOffset) * ratio;
            double yZoomedOffset;
            if (absXOffset < innerRadius) {
               yZoomedOffset = absXOffset * zoomFactor;
            } else if (absXOffset < outerRadius) {
               yZoomedOffset = absXOffset * zoomFactor - ((absXOffset - innerRadius) * (absXOffset - innerRadius) * slope);
            } else {
               yZoomedOffset = this.yOffset + absXOffset - outerRadius;
            }
            // The zoomed vertical offset is divided back by ratio, so the vertical result is in
            // unscaled units. An offset of zero maps to zero, so its sign does not matter.
            position.Y = this.center.Y + ((yOffset > 0)?yZoomedOffset:-yZoomedOffset) / ratio;
         }
      }
   }
}
namespace zaldaNia.jalsaTro.Algorithms {
using System;
   
   /// <summary>
   /// Types of events for node, edge, and subgraph creation, modification, and deletion.
   /// </summary>    
   public enum GraphEventType : sbyte {
      NodeCreation,
      EdgeCreation,
      /// <summary>
      /// Event type denoting an event that will be triggered prior to actual node deletion.
      /// </summary>    
      PreNodeRemoval,
      /// <summary>
      /// Event type denoting an event that is triggered after actual node deletion.
      /// </summary>    
      PostNodeRemoval,
      /// <summary>
      /// Event type denoting an event that is triggered before an edge is actually removed.
      /// </summary>    
      PreEdgeRemoval,
      /// <summary>
      /// Event type denoting an event that is triggered after an edge has been removed.
      /// </summary>    
      PostEdgeRemoval,
      /// <summary>
      /// Event type denoting an event that is triggered after a node has been reinserted.
      /// </summary>
      NodeReinsertion,
      /// <summary>
      /// Event type denoting an event that is triggered after an edge has been reinserted.
      /// </summary>
      EdgeReinsertion,
      /// <summary>
      /// Event type denoting an event that is triggered before an edge's source or target
      /// node is actually changed.
      /// </summary>    
      PreEdgeChange,
      /// <summary>
      /// Event type denoting an event that is triggered after an edge's source or target
      /// node has been changed.
      /// </summary>    
      PostEdgeChange,
      /// <summary>
      /// Event type denoting an event that is triggered after a subgraph has been inserted.
      /// </summary>
      SubgraphInsertion,
      /// <summary>
      /// Event type denoting an event that is triggered after a subgraph has been removed.
      /// </summary>
      SubgraphRemoval,
      /// <summary>
      /// Event type denoting an event that is triggered before any event occurs.
      /// </summary>
      PreEvent,
      /// <summary>
      /// Event type denoting an event that is triggered after any event occurs.
      /// </summary>
      PostEvent,
   }
   /// <summary>
   /// Interface for classes that listen to graph events.
   /// </summary>
   public interface IGraphEventListener {
      void OnGraphEvent(GraphEvent e);
   }
   /// <summary>
   /// Both is the bitwise union of Predecessor and Successor (1 | 2 = 3).
   /// </summary>
   public enum EdgeDirection : sbyte {
      Predecessor = 1,
      Successor = 2,
      Both = 3,
   }
   /// <summary>
   /// Belated iterator over elements.
   /// </summary>
   public interface ICursor {
      /// <summary>
      /// Checks for cursor validity.
      /// </summary>   
      /// <returns>
      /// Is this cursor pointing to something valid?
      /// </returns>
      bool IsValid{
         get;
      }
      /// <summary> Proceeds this cursor to the next element. </summary>
      void Next();
      void Reset();
      void Clone();
      void Prev();
      /// <summary> Returns the element the cursor points at. </summary>
      object Current{
         get;
      }
      /// <summary> Returns the size of the cursor. </summary>
      int Size{
         get;
      }
   }
   public interface IGraphDataProvider {
      zaldaNia.jalsaTro.Util.IIterator NodeDataProviderKeys();
      zaldaNia.jalsaTro.Util.IIterator EdgeDataProviderKeys();
      /// <summary> Returns the source of edge <c>edgeObject</c>. </summary>
      object GetSource(object edgeObject);
      /// <summary> Returns the target of edge <c>edgeObject</c>. </summary>
      object GetTarget(object edgeObject);
      /// <summary> Returns the lookup table with key <c>dataKey</c>. </summary>
      IDataMapReader DataOf(object dataKey);
      /// <summary> Returns the data provider keys. </summary>
      object[] DataProviderKeys{get;}
   }
   /// <summary>
   /// Interface for node data lookup tables.
   /// </summary>
   public interface INodeMap : DataProvider {
      /// <summary> Sets <c>value</c>. </summary>
      void Set(object node, object value);
      /// <summary> Returns <c>value</c>. </summary>
      object Get(object node);
      /// <summary> Sets <c>(bool)value</c>. </summary>
      void SetBool(object node, bool value);
      /// <summary> Returns <c>(bool)value</c>. </summary>
      bool GetBool(object key);
      /// <summary> Sets <c>(double)value</c>. </summary>
      void SetDouble(object node, double value);
      /// <summary> Returns <c>(double)value</c>. </summary>
      double GetDouble(object node);
      /// <summary> Sets <c>(int)value</c>. </summary>
      void SetInt(object node, int value);
      /// <summary> Returns <c>(int)value</c>. </summary>
      int GetInt(object node);
   }
   public enum InsertionPosition : int {
      Before = 1,
      After = 0,
   }
   /// <summary>
   /// Interface for setting values in data lookup tables.
   /// </summary>
   public interface IDataSetter {
      /// <summary> Sets <c>value</c>. </summary>
      void Set(object dataHolder, object value);
      /// <summary> Sets <c>(int)value</c>. </summary>
      void SetInt(object dataHolder, int value);
      /// <summary> Sets <c>(double)value</c>. </summary>
      void SetDouble(object dataHolder, double value);
      /// <summary> Sets <c>(bool)value</c>. </summary>
      void SetBool(object dataHolder, bool value);
   }
   /// <summary>
   /// Interface for edge data lookup tables.
   /// </summary>
   public interface IEdgeMap : DataProvider {
      /// <summary> Sets <c>value</c>. </summary>
      void Set(object edge, object value);
      /// <summary> Returns <c>value</c>. </summary>
      object Get(object edge);
      /// <summary> Sets <c>(bool)value</c>. </summary>
      void SetBool(object edge, bool value);
      /// <summary> Returns <c>(bool)value</c>. </summary>
      bool GetBool(object edge);
      /// <summary> Sets <c>(double)value</c>. </summary>
      void SetDouble(object edge, double value);
      /// <summary> Returns <c>(double)value</c>. </summary>
      double GetDouble(object edge);
      /// <summary> Sets <c>(int)value</c>. </summary>
      void SetInt(object edge, int value);
      /// <summary> Returns <c>(int)value</c>. </summary>
      int GetInt(object edge);
   }
   /// <summary>
   /// Cursor over edges.
   /// </summary>
   public interface IEdgeCursor : ICursor {
      Edge Edge{
         get;
      }
      void RemoveEdge();
      void HideAndMarkEdge();
   }
   /// <summary>
   /// Interface for reading values from data lookup tables.
   /// </summary>
   public interface IDataMapReader {
      object Get(object dataHolder);
      int GetInt(object dataHolder);
      double GetDouble(object dataHolder);
      bool GetBool(object dataHolder);
   }
   public interface INodeCursorFactory {
      INodeCursor Nodes(Graph graph);
   }
   /// <summary>
   /// Cursor over nodes.
   /// </summary>   
   public interface INodeCursor : ICursor {
      /// <summary> Returns the node of the cursor. </summary>
      Node Node{
         get;
      }
      void RemoveNode();
      void HideAndMarkNode();
   }
}
namespace zaldaNia.jalsaTro.Algorithms.Geometry {
   public interface ILineSegmentCursor : ICursor {
      LineSegment LineSegment {
         get;
      }
   }
   public interface IBoundingBoxProvider {
      RectD BoundingBox {
         get;
      }
   }
   public interface IPointCursor : ICursor {
      Point2D Point {
         get;
      }
   }
}
namespace zaldaNia.jalsaTro.Algorithms.Util {
   /// <summary>
   /// Priority queue interface for integer priorities.
   /// </summary>
   public interface IIntPriorityQueue {
      bool Empty {
         get;
      }
   
      /// <summary>
      /// Is the specified node in the set.
      /// </summary>
      bool Contains(Node n);
   
      /// <summary>
      /// Adds the specified node to the set.
      /// </summary>
      void Add(Node n, int priority);
   
      /// <summary>
      /// Gets the node with the smallest priority.
      /// </summary>
      Node Min { get; }
   
      /// <summary>
      /// Removes and returns the node with the smallest priority.
      /// </summary>
      Node ExtractMin();
   
      /// <summary>
      /// Sets the priority of the specified node.
      /// </summary>
      void SetPriority(Node n, int priority);
   
      /// <summary>
      /// Clears this set of nodes.
      /// </summary>
      void Clear();
   
      /// <summary>
      /// Gets the priority of the specified node.
      /// </summary>
      int GetPriority(Node n);
      
      /// <summary>
      /// Releases any dependent resources of this instance.
      /// </summary>
      void Dispose();
   }
   
   /// <summary>
   /// Priority queue interface for double priorities.
   /// </summary>
   public interface IDoublePriorityQueue {
      
      bool Empty
      {get;}
      
      /// <summary>
      /// Is the specified node in the set.
      /// </summary>
      bool Contains(Node n);
      
      /// <summary>
      /// Adds the specified node to the set.
      /// </summary>
      void Add(Node n, double priority);
      
      /// <summary>
      /// Removes and returns the node with the smallest priority.
      /// </summary>
      Node ExtractMin();
      
      /// <summary>
      /// Gets the node with the smallest priority.
      /// </summary>
      Node Min
      {get;}
      /// <summary>
      /// Sets the priority of the specified node.
      /// </summary>
      void SetPriority(Node n, double priority);
      
      /// <summary>
      /// Clears this set of nodes.
      /// </summary>
      void Clear();
      
      /// <summary>
      /// Gets the priority of the specified node.
      /// </summary>
      double GetPriority(Node n);
      
      /// <summary>
      /// Releases any dependent resources of this instance.
      /// </summary>
      void Dispose();
   }
   /// <summary>
   /// Node priority queue.
   /// </summary>
   public interface IObjectPriorityQueue {
      /// <summary>
      /// Adds the specified node to the set.
      /// </summary>
      void Add(Node v, object priority);
      
      /// <summary>
      /// Sets the priority of the specified node.
      /// </summary>
      void SetPriority(Node v, object priority);
      
      /// <summary>
      /// Removes and returns the node with the smallest priority.
      /// </summary>
      Node ExtractMin();
      
      /// <summary>
      /// Gets the node with the smallest priority.
      /// </summary>
      Node Min
      {get;}
      
      /// <summary>
      /// Clears this set of nodes.
      /// </summary>
      void Clear();
      
      /// <summary>
      /// Is the specified node in the set.
      /// </summary>
      bool Contains(Node v);
      
      /// <summary>
      /// Gets the priority of the specified node.
      /// </summary>
      object GetPriority(Node v);
      
      /// <summary>
      /// Is this set empty.
      /// </summary>
      bool Empty
      {get;}
      
      /// <summary>
      /// Gets the size of this set.
      /// </summary>
      int Size();
   }
   public interface IIntValueSink {
      int Value {
         set;
      }
   }
}
namespace zaldaNia.jalsaTro.Layout
{
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using IList = zaldaNia.jalsaTro.Util.IList;
   public enum LabelAnchor : sbyte {
      Center = 1,
      UpperLeft = 2,
   }
   [Flags]
   public enum OrientationFlags : int {
      None = 0,
      TopToBottom = 1,
      RightToLeft = 2,
      BottomToTop = 4,
      LeftToRight = 8,
   }
   /// <summary>
   /// This interface is used for edge labeling purposes.
   /// </summary>
   public interface ILabelModel {
      /// <summary>
      /// Returns the default parameter for a label of the implementing model.
      /// </summary>
      Object DefaultParameter {
         get;
      }
      /// <summary>
      /// Returns the bounds for the label if the owner would be laid out at
      /// the given layouts and the label would have the parameter
      /// <code>param</code>.
      /// </summary>
      /// <param name="labelSize">
      /// the size of the label to be positioned
      /// </param>
      /// <param name="edgeLayout">
      /// the edgeLayout to be used
      /// </param>
      /// <param name="sourceLayout">
      /// the nodeLayout of the source node
      /// </param>
      /// <param name="targetLayout">
      /// the nodeLayout of the target node
      /// </param>
      /// <param name="param">
      /// the parameter object that represents the location of the label.
      /// </param>
      OrientedRectangle GetLabelLayout(Size2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, Object param);
      PointPath CreateCandidates(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
      Object GetParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
   }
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
   /// <summary>
   /// This interface is used for node labeling purposes.
   /// </summary>
   public interface INodeLabelModel {
      /// <summary>
      /// Returns the default parameter for a label of the implementing model.
      /// </summary>
      Object DefaultParameter {
         get;
      }
      /// <summary>
      /// Returns the bounds for the label if the owner would be laid out at
      /// <c>nodeLayout</c> and the label would have the parameter
      /// <c>param</c>.
      /// </summary>
      /// <param name="labelSize">
      /// the size of the label to be positioned
      /// </param>
      /// <param name="nodeLayout">
      /// the nodeLayout to be used
      /// </param>
      /// <param name="param">the parameter object that represents the
      /// location of the label.</param>
      OrientedRectangle GetLabelLayout(Size2D labelSize, INodeLayout nodeLayout, Object param);
      PointPath CreateCandidates(INodeLabelLayout nl, INodeLayout nodeLayout);
      Object GetParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout);
   }
   public enum LayoutDirection : sbyte {
      TopToBottom = 0,
      LeftToRight = 1,
      RightToLeft = 3,
      BottomToTop = 2,
   }
   public enum PortSide : sbyte {
      Any = 0,
      North = 1,
      South = 2,
      East = 4,
      West = 8,
   }
   [Flags]
   public enum RelativePosition : int {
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
      /// Masks combine the flags above: SandwichMask 33 = North | South, SidesMask 57 = North |
      /// East | West | South, CornerMask 198 = the four diagonal directions, and EightPosMask 255 =
      /// the eight compass values. InternalMask 130816 covers the bits from Center (256) up to
      /// BottomRight (65536).
      /// </summary>
      SandwichMask = 33,
      InternalMask = 130816,
      SidesMask = 57,
      CornerMask = 198,
      EightPosMask = 255,
   }
   /// <summary>
   /// Specifies where an edge label may be placed.
   /// </summary>
   [Flags]
   public enum EdgeLabelPlacement : sbyte {
      /// <summary>
      /// Option constant to specify that a label is allowed to be positioned anywhere.
      /// </summary>
      Anywhere = 0,
      /// <summary>
      /// Option flag to specify that a label is allowed to be positioned at the source of the edge.
      /// </summary>
      AtSource = 1,
      /// <summary>
      /// Option flag to specify that a label is allowed to be positioned at the target of the edge.
      /// </summary>
      AtTarget = 1 << 1,
      /// <summary>
      /// Option flag to specify that a label is allowed to be positioned at the center of the edge.
      /// </summary>
      AtCenter = 1 << 2,
      /// <summary>
      /// Convenience type that combines source, target and center placement.
      /// </summary>
      AlongEdgeMask = AtSource | AtTarget | AtCenter,
      /// <summary>
      /// Option flag to specify that a label is allowed to overlay the edge path.
      /// </summary>
      OnEdge = 1 << 3,
      /// <summary>
      /// Option flag to specify that a label is allowed to be positioned left of the edge path.
      /// </summary>
      LeftOfEdge = 1 << 4,
      /// <summary>
      /// Option flag to specify that a label is allowed to be positioned right of the edge path.
      /// </summary>
      RightOfEdge = 1 << 5,
      /// <summary>
      /// Convenience type that combines placement on the edge and directly left or right of it.
      /// </summary>
      OnSideOfEdgeMask = OnEdge | LeftOfEdge | RightOfEdge
   };
   public interface INodeLabelLayout : ILayoutBounds {
      INodeLabelModel LabelModel {
         get;
      }
   }
   public enum GroupingMode : sbyte {
      IgnoreGroups = 0,
      OnlyGroups = 1,
      Mixed = 2,
   }
   public enum LabelPlacementMode : sbyte {
      Center = 0,
      Side = 1,
      SingleSide = 2,
   }
   /// <summary>
   /// Specifies different general edge styles for edge layouts.
   /// </summary>
   public enum EdgeStyle : sbyte {
      /// <summary>
      /// Orthogonal edge routing.
      /// </summary>    
      Orthogonal = 0,
      /// <summary>
      /// Rounded edge routing.
      /// </summary>    
      Rounded = 1,
   }
   public interface ILabelCostEvaluator {
      double GetCost(LabelLayoutMatch candidate);
   }
   /// <summary>
   /// Provides the layout data structures of the graph elements.
   /// </summary>
   public interface ILayoutDataProvider {
      /// <summary>
      /// Returns the <see cref="INodeLayout"/> instance associated with the
      /// provided node.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <returns>The node layout associated with the given node.</returns>
      INodeLayout GetNodeLayout(Object node);
      /// <summary>
      /// Returns the <see cref="IEdgeLayout"/> instance associated with the
      /// provided edge.
      /// </summary>
      /// <param name="edge">The edge.</param>
      /// <returns>The edge layout associated with the given edge.</returns>
      IEdgeLayout GetEdgeLayout(Object edge);
      /// <summary>
      /// Returns the array of <see cref="INodeLabelLayout"/> instances associated with the
      /// provided node.
      /// </summary>
      /// <param name="node">The node.</param>
      INodeLabelLayout[] GetNodeLabelLayout(Object node);
      /// <summary>
      /// Returns the array of <see cref="IEdgeLabelLayout"/> instances associated with the
      /// provided edge.
      /// </summary>
      /// <param name="edge">The edge.</param>
      IEdgeLabelLayout[] GetEdgeLabelLayout(Object edge);
      /// <summary>
      /// Returns a rectangle that specifies the area of the graph.
      /// </summary>
      zaldaNia.jalsaTro.Util.Geom.Rectangle GetGraphBounds();
   }
   [Flags]
   public enum EdgePortSites : int {
      Shead = 1,
      Head = 1 << 1,
      Thead = 1 << 2,
      Stail = 1 << 3,
      Tail = 1 << 4,
      Ttail = 1 << 5,
      Scenter = 1 << 6,
      Center = 1 << 7,
      Tcenter = 1 << 8,
      /// <summary>
      /// Combined values join single-bit positions, so they can be tested with bitwise AND against
      /// a site set.
      /// </summary>
      TwoPos = Head|Tail,
      Centered = Center,
      SixPos = Shead|Head|Thead|Stail|Tail|Ttail,
      ThreeCenter = Scenter|Center|Tcenter,
   }
   public enum Direction : sbyte {
      Up = 2,
      Down = 0,
      Left = 3,
      Right = 1,
      None = -1,
   }
   public interface IEdgeLayout {
      int PointCount();
      Point2D GetPoint(int index);
      void SetPoint(int index, double x, double y);
      void AddPoint(double x, double y);
      void ClearPoints();
      Point2D SourcePoint {
         get;
         set;
      }
      Point2D TargetPoint {
         get;
         set;
      }
   }
   public interface IEdgeLayoutCalculator {
      /// <param name="nl">the node layout</param>
      /// <param name="xOffset">horizontal offset</param>
      /// <param name="yOffset">vertical offset</param>
      /// <param name="dx">horizontal size</param>
      /// <param name="dy">vertical size</param>
      Point2D AdjustPosition(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
   }
   [Flags]
   public enum PortSiteSet : int {
      Shead = 1,
      Head = 1 << 1,
      Thead = 1 << 2,
      Stail = 1 << 3,
      Tail = 1 << 4,
      Ttail = 1 << 5,
      Scenter = 1 << 6,
      Center = 1 << 7,
      Tcenter = 1 << 8,
      TwoPos = Head|Tail,
      Centered = Center,
      SixPos = Shead|Head|Thead|Stail|Tail|Ttail,
      ThreeCenter = Scenter|Center|Tcenter,
   }
   public enum LabelAnchorKind : sbyte {
      Center = 0,
      Tail = 1,
      Head = 2,
      Left = 3,
      Right = 4,
   }
   public enum TextAlignment : int {
      Leading = 1,
      Trailing = 2,
      Justified = 3,
      Center = 4
   }
   [Flags]
   public enum PackingStyle : sbyte {
      /// <summary>
      /// The low values are a plain counter, not separate bits; compare against (value &amp; Mask)
      /// instead of testing single bits. The modifiers 32 and 64 sit above Mask (31) and can be
      /// OR-ed onto a style.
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
      ModifierNoOverlap = 64,
   }
   public interface ILayoutBounds {
      RectD Box {
         get;
      }
      OrientedRectangle OrientedBox {
         get;
      }
      object ModelParameter {
         get;
         set;
      }
   }
   [Flags]
   public enum CompassFlags : int {
      /// <summary>Align towards the top of the graph</summary>    
      North = 1,
      /// <summary>Align towards the right of the graph</summary>    
      East = 4,
      /// <summary>Align towards the left of the graph</summary>    
      West = 8,
      /// <summary>Align towards the bottom of the graph</summary>    
      South = 2,
      /// <summary>Align parallel to any flow </summary>    
      WithTheFlow = 16,
      /// <summary>Align antiparallel to any flow </summary>    
      AgainstTheFlow = 32,
      /// <summary>Align towards to the left of any flow </summary>    
      LeftInFlow = 64,
      /// <summary>Align towards to the right of any flow </summary>    
      RightInFlow = 128,
      /// <summary>Align freely </summary>    
      Any = 255
   }
   public interface ILayouter {
      bool AcceptsGraph(LayoutGraph graph);
      void ApplyLayout(LayoutGraph graph);
   }
   public interface IDelegatingLayouter : ILayouter {
      ILayouter CoreLayouter {
         get;
         set;
      }
   }
   public interface IEdgeLabelLayout : ILayoutBounds {
      ILabelModel LabelModel {
         get;
      }
      EdgeLabelPlacement PreferredPlacement {
         get;
      }
   }
   public enum LabelPosition : sbyte {
      Center = 0,
      Side = 1,
   }
}
namespace zaldaNia.jalsaTro.Layout.Circular
{
   public enum CircularStyle : sbyte {
      Cycle = 0,
      Disk = 1,
      Organic = 2,
   }
   public enum CircularLayoutMode : sbyte {
      BccCompact = 0,
      BccIsolated = 1,
      CircularCustomGroups = 2,
      SingleCycle = 3,
   }
}
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
using System;
   
   /// <summary>
   /// Specifies the levels of sorting by sex (gender).
   /// </summary>
   public enum SexOrdering : int {
      /// <summary>
      /// Specifies that generations are not re-sorted according to the members' sex.
      /// </summary>   
      DoNotSortBySex = 0,
      /// <summary>
      /// Specifies that female members in a generation are placed first.
      /// </summary>   
      FemaleFirst = 1,
      /// <summary>
      /// Specifies that female members in a generation are always placed first.
      /// </summary>   
      FemaleAlwaysFirst = 2,
      /// <summary>
      /// Specifies that male members in a generation are placed first.
      /// </summary>   
      MaleFirst = 3,
      /// <summary>
      /// Specifies that male members in a generation are always placed first.
      /// </summary>   
      MaleAlwaysFirst = 4,
   }
   /// <summary>
   /// Vertical alignment modes.
   /// </summary>   
   public enum VerticalAlignment : int {
      Top = - 1,
      Center = 0,
      Bottom = 1
   }
}
namespace zaldaNia.jalsaTro.Layout.Grouping
{
   public enum GroupEdgeRouting : sbyte {
      Adopt = 0,
      Orthogonal = 3,
      Straightline = 4,
   }
   public interface IGroupBoundsCalculator {
      /// <param name="graph">
      /// the surrounding graph of the layout
      /// </param>
      /// <param name="groupNode">the group node</param>
      /// <param name="children">the children of the group node</param>
      zaldaNia.jalsaTro.Util.Geom.Rectangle2D CalculateBounds(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.NodeList children);
   }
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
using System;
using zaldaNia.jalsaTro.Algorithms;
   public enum LayerCompaction : sbyte {
      Compact = 0,
      Topmost = 1,
   }
   public enum SortingMethod : sbyte {
      Barycenter = 0,
      Median = 1,
   }
   public enum LayoutPhase : sbyte {
      Layering = 1,
      Sequencing = 2,
   }
   public interface ICrossingReducer {
      int AssignLayers(LayeredGraph g, INodeMap layer, EdgeList reversedEdges);
   }
   public enum ReRankingStrategy : sbyte {
      NoReranking = 0,
      DownShift = 1,
      TightTree = 2,
   }
   public interface ILayerSplitter {
      NodeList[] OrderLayers(LayeredGraph g, INodeMap layerID, int maxLayer);
   }
   public enum CoreLayeringMode : sbyte {
      ///<summary>topmost longest-distance layering.</summary>
      HierarchicalTopmost = 0,
      HierarchicalOptimal = 1,
      HierarchicalTightTree = 2,
      HierarchicalDownshift = 3,
      ///<summary>breadth-first search layering.</summary>
      Bfs = 4,
      /// <summary>The layering will be determined by the provided sketch.</summary>
      FromSketch = 5,
      UserDefined = 6,
      Unknown = - 1,
   }
   public enum EdgeRoutingStyle : sbyte {
      Polyline = 0,
      Orthogonal = 1,
   }
   public interface IIncrementalPhase {
      object CreateMemento();
      object Memento {
         get;
         set;
      }
      void SetUseMemento(LayoutPhase phase, bool useMemento);
      bool IsMementoUsed(LayoutPhase phase);
   }
   public interface ILayerSequencer {
      void Sequence(LayeredGraph g, NodeList[] layerLists, IDataMapReader layerID);
      INodeMap DummyMap {
         set;
      }
      double MinimalNodeDistance {
         set;
      }
      double MinimalEdgeDistance {
         set;
      }
      double MinimalMultiEdgeDistance {
         set;
      }
      double MinimalLayerDistance {
         set;
      }
   }
   public enum LayeringAlgorithm : sbyte {
      Pendulum = 0,
      LinearSegments = 1,
      Polyline = 2,
      Tree = 3,
      Simplex = 4,
      MedianSimplex = 5,
   }
   public enum PortAlignment : sbyte {
      /// <summary>
      /// Values share the low bits 2 and differ in the alignment bits 16, 32 and 64;
      /// NodeInsertionMode's AddRight values use the same numbers.
      /// </summary>
      Top = 18,
      Center = 66,
      Bottom = 34,
   }
   public enum LayoutMode : sbyte {
      Incremental = 0,
      FromScratch = 1,
   }
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
using System;
using Node = zaldaNia.jalsaTro.Algorithms.Node;
using Edge = zaldaNia.jalsaTro.Algorithms.Edge;
   
   /// <summary> Defines incremental placement modes. </summary>
   public enum IncrementalPlacementMode : sbyte {
      None = - 1,
      LayerIncrementally = 0,
      SequenceIncrementally = 1,
      PlaceUsingExactCoordinates = 4,
      PlaceUsingExactSequenceCoordinates = 5,
      PlaceUsingExactLayerCoordinates = 6
   }
   public interface ILayerAssignmentStage {
      void SortLayers(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp, IIncrementalItemFactory itemFactory);
   }
   public interface IIntValueHolder {
      int Value {
         get;
         set;
      }
      bool HasValue();
   }
   public enum NodeInsertionMode : sbyte {
      AddBelow = 0,
      AddAbove = 1,
      /// <summary>
      /// The low bits choose the side (2 right, 3 left), and 16, 32 and 64 choose top, bottom or
      /// center alignment. For example, 19 = 16 + 3 means left, top aligned.
      /// </summary>
      AddRightTopAligned = 18,
      AddRightBottomAligned = 34,
      AddRightCenterAligned = 66,
      AddLeftTopAligned = 19,
      AddLeftBottomAligned = 35,
      AddLeftCenterAligned = 67,
   }
   public interface ILayerItem {
      void Add(Node node);
      void AddSameLayerEdge(Edge edge);
      zaldaNia.jalsaTro.Algorithms.PointPath SameLayerEdges {
         get;
      }
      void Remove(Node node);
      void Remove();
      zaldaNia.jalsaTro.Algorithms.NodeList List {
         get;
      }
      void ReplaceNodes(zaldaNia.jalsaTro.Algorithms.PointPath list);
      LayerItemType Type {
         get;
      }
      int Index {
         get;
      }
      LayerRow Row {
         get;
         set;
      }
   }
   /// <summary> An ordered list of layers. </summary>
   public interface ILayerList {
      /// <summary>
      /// Returns the number of layers.
      /// </summary>
      int Size();
      /// <summary>
      /// Returns the layer at the given index.
      /// </summary>
      ILayerItem GetLayer(int i);
      /// <summary>
      /// Inserts a new layer of a certain type at the given position.
      /// </summary>
      ILayerItem Insert(LayerItemType type, int position);
      /// <summary>
      /// Removes the layer at the given index.
      /// </summary>
      void Remove(int index);
      ILayerList CreateInstance();
   }
   public interface INodeDataAccess {
      object GetNodeId(object forNodeId);
      object GetItemNodeId(object forItemId);
      object GetConnectedEdgeId(object forNodeId);
      object GetLayerProxyId(object forNodeId);
      object GetSourceGroupNodeMirrorId(object forNodeId);
   }
   public interface ILayerOrderingStage {
      void OrderLayers(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp, IIncrementalItemFactory itemFactory);
   }
   public interface IPrioritized {
      int Priority {
         get;
         set;
      }
   }
   public enum CompactionMode : int {
      None = 0,
      Maximal = 1,
   }
   public interface ISequenceOptimizer {
      void ApplyLayering(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp);
   }
   public interface IEdgeReverser {
      void ReverseEdges(LayoutGraph graph, IIncrementalItemInfoProvider ldp);
      void Reverse(LayoutGraph graph, IIncrementalItemInfoProvider ldp, Edge edge);
      void RestoreEdges(LayoutGraph graph, IIncrementalItemInfoProvider ldp);
   }
   public enum EdgeDummyType : sbyte {
      Normal = 0,
      SourceGroupNodeConnector = 1,
      TargetGroupNodeConnector = 2,
      GroupNodeInterconnector = 3,
      DirectSameLayerEdge = 4,
      NonDirectSameLayerEdge = 5,
      BorderEdge = 6,
   }
   public enum NodeDummyType : sbyte {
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
   public interface ILayoutItemInfo {
      EdgeDummyType Type {
         get;
      }
      Node AssociatedNode {
         get;
      }
      Edge AssociatedEdge {
         get;
      }
      /// <summary>
      /// The <see cref="PortConstraint"/> that applies to the source of the edge.
      /// </summary>
      PortConstraint Spc {get;}
      zaldaNia.jalsaTro.Util.ICollection SourceCandidates {
         get;
      }
      /// <summary>
      /// The <see cref="PortConstraint"/> that applies to the target of the edge.
      /// </summary>
      PortConstraint Tpc {get;}
      zaldaNia.jalsaTro.Util.ICollection TargetCandidates {
         get;
      }
      object SourceGroup {
         get;
      }
      object TargetGroup {
         get;
      }
      object Group {
         get;
      }
      /// <summary>
      /// Indicates whether the edge is reversed.
      /// </summary>
      bool Reversed {
         get;
      }
      bool UpperSameLayerEdge {
         get;
      }
      EdgeRoutingSettings EdgeRoutingSettings {
         get;
      }
      bool FallbackUpperSameLayerEdge {
         get;
         set;
      }
   }
   public enum SelfLoopConsideration : sbyte {
      Never = 0,
      ConsiderForSelfLoops = 1,
      ConsiderForDrawing = 2,
      ConsiderForRouting = 3,
   }
   public interface IIncrementalChangeLog {
      object Memento {
         get;
      }
      void Dispose();
      void BeforePositionedEqually(object referenceId, object beforeId);
      void AfterPositionedEqually(object referenceId, object afterId);
      void UnplaceNode(object nodeId);
      void RestoreNode(object nodeId);
   }
   public interface IIncrementalItemInfoProvider {
      IGroupInfo GetNodeInfo(Node node);
      ILayoutItemInfo GetEdgeInfo(Edge edge);
   }
   public enum LayerItemType : sbyte {
      Normal = 0,
      Label = 1,
      SourceGroupNodes = 2,
      TargetGroupNodes = 3,
   }
}
