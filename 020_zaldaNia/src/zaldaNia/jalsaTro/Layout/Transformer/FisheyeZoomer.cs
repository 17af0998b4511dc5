using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// This class transforms the graph geometry in a manner, such that it is
	/// simply magnified by some distance function. The function on which the zooming
	/// is based can be determined by the user.
	/// This stage uses a list of IZoomOperation objects. The <see cref="AddFisheyeZoom(Point2D,double,double,double)" />
	/// and <see cref="AddAxisFisheyeZoom(Point2D,double,double,double,double)" /> factory methods create special IZoomOperation
	/// instances for easy insertion.
	/// </summary>
	public class FisheyeZoomer : ILayoutStage
	{
		/// <summary>
		/// Factory method that adds a new IZoomOperation instance to this stage.
		/// <code>z &lt;- zoomFactor if r &lt; inner</code>
		/// For further details please see <see cref="FisheyeZoom" />.
		/// </summary>
		/// <param name="center">center of the zoom</param>
		/// <param name="innerRadius">inner radius</param>
		/// <param name="outerRadius">outer radius</param>
		/// <param name="zoomFactor"></param>
		public virtual void AddFisheyeZoom(Point2D center,double innerRadius,double outerRadius,double zoomFactor) 
		{
			// Operations run in the order they are added, so each one zooms the output of the
			// operations added before it.
			zoomList.Add(new FisheyeZoom(center,innerRadius,outerRadius,zoomFactor));
		}
		
		/// <summary>
		/// Factory method that adds a new IZoomOperation instance to this stage.
		/// <code>z &lt;- zoomFactor if r &lt; inner</code>
		/// For further details please see <see cref="AxisFisheyeZoom" />.
		/// </summary>
		/// <param name="center">center of the zoom</param>
		/// <param name="innerRadius">inner radius</param>
		/// <param name="outerRadius">outer radius</param>
		/// <param name="ratio"></param>
		/// <param name="zoomFactor"></param>
		public virtual void AddAxisFisheyeZoom(Point2D center,double innerRadius,double outerRadius,double ratio,double zoomFactor) 
		{
			// The ratio scales the vertical distance before the piecewise function is applied to
			// it.
			zoomList.Add(new AxisFisheyeZoom(center,innerRadius,outerRadius,ratio,zoomFactor));
		}
		
		/// <summary>
		/// Checks whether the layout stage can be applied and returns
		/// always true. 
		/// </summary>
		/// <param name="graph">Graph is not checked.</param>
		/// <returns>always true</returns>
		public virtual bool CanLayout(LayoutGraph graph) 
		{
			// No precondition is checked, so this stage accepts any graph, including an empty one.
			return true;
		}

		/// <summary> 
		/// Transforms the coordinates of each graph element according to the
		/// zooming stages which have been added to this instance.
		/// </summary>
		/// <param name="graph">the graph to be transformed</param>
		public virtual void PerformLayout(LayoutGraph graph) 
		{
			// One point instance is reused for every node and overwritten before each use, so no
			// allocation happens per node.
			AbstractPoint.Double position = new AbstractPoint.Double();
			INodeCursor nc;
			int i;
			// Only node centers are moved. Node sizes stay as they are, and edge points are never
			// touched here.
			for(nc = graph.GetNodeCursor();nc.Ok;nc.Next()) 
			{
				position.xCoord = graph.GetCenterX(nc.Node);
				position.yCoord = graph.GetCenterY(nc.Node);
				// The operations are chained: each ApplyZoom receives the position already changed
				// by the previous operations.
				for(i = 0;i < zoomList.Count;i++) 
				{
					IZoomOperation zf = (IZoomOperation)zoomList.Get(i);
					zf.ApplyZoom(position);
				}
				// The center is written back only after all operations have run, so intermediate
				// positions never reach the graph.
				graph.SetCenter(nc.Node,position.xCoord,position.yCoord);
			}
		}
		
		/// <summary>
		/// Convenient method for performing simple zooming in a graph.
		/// This method is a short-cut for applying a FisheyeZoomer for a graph that
		/// consists of only one IZoomOperation.
		/// </summary>
		/// <param name="graph">the graph to be processed</param>
		/// <param name="centerX">x-coordinate of the center of the zoom</param>
		/// <param name="centerY">y-coordinate of the center of the zoom</param>
		/// <param name="innerRadius">inner radius</param>
		/// <param name="outerRadius">outer radius</param>
		/// <param name="zoomFactor"></param>
		/// <seealso cref="Zoom(LayoutGraph,IZoomOperation)" />
		/// <seealso cref="AddFisheyeZoom(Point2D,double,double,double)" />
		public static void ZoomFisheye(LayoutGraph graph,double centerX,double centerY,double innerRadius,double outerRadius,double zoomFactor) 
		{
			// This builds a one-off radial zoom with ratio 1.0, so the lens is circular.
			Zoom(graph,new FisheyeZoom(new Point2D(centerX,centerY),innerRadius,outerRadius,zoomFactor));
		}
		
		/// <summary>
		/// Convenient method for performing simple flat break zooming in a graph.
		/// This method is a short-cut for applying a FisheyeZoomer for a graph that
		/// consists of only one AxisFisheyeZoom function.
		/// </summary>
		/// <param name="graph">the graph to be processed</param>
		/// <param name="centerX">x-coordinate of the center of the zoom</param>
		/// <param name="centerY">y-coordinate of the center of the zoom</param>
		/// <param name="innerRadius">inner radius</param>
		/// <param name="outerRadius">outer radius</param>
		/// <param name="ratio"></param>
		/// <param name="zoomFactor"></param>
		/// <seealso cref="Zoom(LayoutGraph,IZoomOperation)" />
		/// <seealso cref="AddAxisFisheyeZoom(Point2D,double,double,double,double)" />
		public static void ZoomAxisFisheye(LayoutGraph graph,double centerX,double centerY,double innerRadius,double outerRadius,double ratio,double zoomFactor) 
		{
			// This builds a one-off axis zoom without touching any FisheyeZoomer instance or its
			// zoom list.
			Zoom(graph,new AxisFisheyeZoom(new Point2D(centerX,centerY),innerRadius,outerRadius,ratio,zoomFactor));
		}
		
		/// <summary>
		/// Zooms the graph by transforming it according to the given
		/// IZoomOperation.
		/// </summary>
		/// <param name="graph">the graph to be transformed</param>
		/// <param name="zoom">the used zoom function</param>
		public static void Zoom(LayoutGraph graph,IZoomOperation zoom) 
		{
			// Same per-node loop as PerformLayout, but with a single operation and no stage
			// instance.
			AbstractPoint.Double position = new AbstractPoint.Double();
			for(INodeCursor nc = graph.GetNodeCursor();nc.Ok;nc.Next()) 
			{
				position.xCoord = graph.GetCenterX(nc.Node);
				position.yCoord = graph.GetCenterY(nc.Node);
				zoom.ApplyZoom(position);
				graph.SetCenter(nc.Node,position.xCoord,position.yCoord);
			}
		}
		
		/// <summary>
		/// Classes which are able to perform a zooming on a point must
		/// implement this interface.
		/// </summary>
		public interface IZoomOperation 
		{
			/// <summary>
			/// Modifies the specified point according to the zoom function.
			/// </summary>
			/// <param name="position">the position to be zoomed</param>
			void ApplyZoom(AbstractPoint.Double position);
		}
		
		/// <summary>
		/// This class allows for a simple magnifying glas effect
		/// using a piecewise zoom function of the distance r to the center.
		/// The formula of the zoom function used by this class is:
		/// <code>
		/// z ( r, center ) = r &lt; innerRadius              :: r * zoomFactor
		/// r &lt; outerRadius              :: r * zoomFactor - (r-innerRadius)^2 * (zoomFactor-1.0) / (2.0 * (outerRadius - innerRadius))
		/// r &gt;= outerRadius              :: r - outerRadius + z ( outerRadius, center )
		/// </code>
		/// </summary>
		private sealed class FisheyeZoom : IZoomOperation
		{
			/// <summary>
			/// Creates a new IZoomOperation that performs a radial zoom
			/// in the graph.
			/// </summary>
			/// <param name="center">radius center</param>
			/// <param name="innerRadius">radius in wich the zoom factor is constant</param>
			/// <param name="outerRadius">radius in which the zoom factor is declines to 1.0</param>
			/// <param name="zoomFactor">factor to scale the points</param>
			public FisheyeZoom(Point2D center,double innerRadius,double outerRadius,double zoomFactor):this(center,innerRadius,outerRadius,1.0,zoomFactor)

			{
			}
			/// <summary>
			/// Creates a new IZoomOperation that performs a radial zoom
			/// in the graph.
			/// </summary>
			/// <param name="center">radius center</param>
			/// <param name="innerRadius">radius in wich the zoom factor is constant</param>
			/// <param name="outerRadius">radius in which the zoom factor is declines to 1.0</param>
			/// <param name="ratio">the x- to y-diameter ratio of the zoom</param>
			/// <param name="zoomFactor">factor to scale the points</param>
			public FisheyeZoom(Point2D center,double innerRadius,double outerRadius,double ratio,double zoomFactor) 
			{
				// Only the parameters are stored here; quotient and offset are precomputed once
				// and not recomputed later.
				c = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.zoomFactor = zoomFactor;
				this.ratio = ratio;
				// With this quotient the middle segment has slope 1 at outerRadius. Example: inner
				// 10, outer 20, factor 3 gives quotient 0.1 and slope 3 - 2*10*0.1 = 1.
				quotient = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
				// This is z(outerRadius), which makes the outer branch join the middle one without
				// a jump. Example: with inner 10, outer 20, factor 3 it is 60 - 0.1*100 = 50.
				offset = zoomFactor*outerRadius-quotient*(outerRadius-innerRadius)*(outerRadius-innerRadius);
			}
			
			public void ApplyZoom(AbstractPoint.Double position) 
			{
				double diffX = position.xCoord - c.XValue;
				// Dividing by ratio measures the distance on a stretched vertical axis, so the
				// lens becomes an ellipse and not a circle.
				double diffY = (position.yCoord - c.YValue) / ratio;
				// r is the distance from the center after the vertical axis has been scaled.
				double r = Math.Sqrt(diffX * diffX + diffY * diffY);
				// A point exactly at the center stays put, which also avoids dividing by zero r
				// below.
				if(r==0.0)
					return;
				double multi;
				// Example with inner 10, outer 20, factor 3: r 5 maps to 15, r 15 maps to 45 -
				// 25*0.1 = 42.5, and r 25 maps to 50 + 5 = 55.
				if(r < innerRadius)
					multi = r * zoomFactor;
				else if(r < outerRadius)
					multi = r*zoomFactor-((r-innerRadius)*(r-innerRadius)*quotient);
				else
					multi = offset+r-outerRadius;
				// The point keeps its direction from the center; only its distance changes from r
				// to multi.
				position.xCoord = c.XValue + diffX * multi / r;
				// Multiplying by ratio undoes the earlier division, so y returns to unscaled
				// coordinates.
				position.yCoord = c.YValue + ratio * diffY * multi / r;
			}
			
			private Point2D c;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			private double quotient;
			private double offset;
			private double ratio;
		}
		
		/// <summary>
		/// This class allows for a simple magnifying glas effect
		/// using a piecewise zoom function that is applied separately
		/// to the horizontal distance d = |dx| and to the vertical distance d = |dy| * ratio.
		/// The formula of the zoom function used by this class is:
		/// <code>
		/// z ( d, center ) = d &lt; innerRadius              :: d * zoomFactor
		/// d &lt; outerRadius              :: d * zoomFactor - (d-innerRadius)^2 * (zoomFactor-1.0) / (2.0 * (outerRadius - innerRadius))
		/// d &gt;= outerRadius              :: d - outerRadius + z ( outerRadius, center )
		/// </code>
		/// </summary>
		private sealed class AxisFisheyeZoom : IZoomOperation
		{
			/// <summary>
			/// Creates a new IZoomOperation that performs an axis based zoom
			/// in the graph.
			/// </summary>
			/// <param name="center"></param>
			/// <param name="innerRadius"></param>
			/// <param name="outerRadius"></param>
			/// <param name="ratio"></param>
			/// <param name="zoomFactor"></param>
			public AxisFisheyeZoom(Point2D center,double innerRadius,double outerRadius,double ratio,double zoomFactor) 
			{
				this.c = center;
				this.outerRadius = outerRadius;
				this.innerRadius = innerRadius;
				this.ratio = ratio;
				this.zoomFactor = zoomFactor;
				// Same continuity constants as the radial zoom, applied to each axis separately.
				quotient = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
				offset = zoomFactor*outerRadius-quotient*(outerRadius-innerRadius)*(outerRadius-innerRadius);
			}
			
			public void ApplyZoom(AbstractPoint.Double position) 
			{
				// x and y are zoomed independently, so horizontal and vertical lines through the
				// lens stay straight.
				double diffX = position.xCoord - c.XValue;
				double diffY = position.yCoord - c.YValue;
				double xVal = Math.Abs(diffX);
				double r;
				if(xVal < innerRadius)
					r = xVal * zoomFactor;
				else if(xVal < outerRadius)
					r = xVal*zoomFactor-((xVal-innerRadius)*(xVal-innerRadius)*quotient);
				else
					r = offset+xVal-outerRadius;
				// The sign of the offset follows diffX. At diffX 0 the result is 0, so the point
				// stays on the center line.
				position.xCoord = c.XValue + (diffX > 0? r : -r);
				// The vertical distance is multiplied by ratio and the result is divided back,
				// so y returns to unscaled coordinates.
				xVal = Math.Abs(diffY)*ratio;
				if(xVal < innerRadius)
					r = xVal * zoomFactor;
				else if(xVal < outerRadius)
					r = xVal*zoomFactor-((xVal-innerRadius)*(xVal-innerRadius)*quotient);
				else
					r = offset+xVal-outerRadius;
				position.yCoord = c.YValue + (diffY > 0? r : -r) / ratio;
			}

			private double innerRadius;
			private double outerRadius;
			private double ratio;
			private double zoomFactor;
			private double quotient;
			private double offset;
			private Point2D c;
		}
		
		private zaldaNia.jalsaTro.Util.IList zoomList;
		
		/// <summary>
		/// Creates a new <see cref="FisheyeZoomer" /> instance.
		/// </summary>
		public FisheyeZoomer() 
		{
			// The zoom list starts empty, and with no operations PerformLayout writes back
			// unchanged centers.
			zoomList = new ObjectList();
		}
	}
}
