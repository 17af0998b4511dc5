using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Transformer {
  /// <summary>
  /// Implements a stage for zooming nonlinear regions within a graph. 
  /// </summary>
  public class RadialZoomLayouter : ILayouter {

    /// <summary>
    /// Zoom functions in the order they were added. DoLayout applies them one after another, so
    /// each zoom sees the positions left by the previous one.
    /// </summary>
    private IList zooms;

    /// <summary> 
    /// Creates a new instance of this class.
    /// </summary>
    public RadialZoomLayouter()
      : base()
		{
      zooms = new ObjectList();
    }

    /// <summary>
    /// Adds a radial zoom with factor <code>zoomFactor</code> inside a ring defined by
    /// <code>innerRadius</code> and <code>outerRadius</code> around <code>center</code>.
    /// Distances to the center within the inner radius are scaled by <code>zoomFactor</code>;
    /// between the inner and the outer radius the scaling fades out smoothly.
    /// </summary>	
    /// <param name="center">the center of the zoom</param>
    /// <param name="innerRadius">the radius of the fully zoomed area</param>
    /// <param name="outerRadius">the radius at which the fading ends</param>
    /// <param name="zoomFactor">positive double</param>
    public virtual void AddRadialZoom(Point2D center, double innerRadius, double outerRadius, double zoomFactor) {
        // The zoom's constants are computed once, here, from the given radii and factor. Changing
        // the arguments later has no effect on zooms already added.
        zooms.Add(new RadialZoom(center, innerRadius, outerRadius, zoomFactor));  
    }

    /// <summary>
    /// Adds a zoom with factor <code>zoomFactor</code> that treats the horizontal and the
    /// vertical distance to <code>center</code> separately, each inside a ring defined by
    /// <code>innerRadius</code> and <code>outerRadius</code>. The vertical distance is
    /// multiplied by <code>ratio</code> before it is zoomed.
    /// </summary>	
    /// <param name="center">the center of the zoom</param>
    /// <param name="innerRadius">the radius of the fully zoomed area</param>
    /// <param name="outerRadius">the radius at which the fading ends</param>
    /// <param name="ratio">the factor for the vertical distance</param>
    /// <param name="zoomFactor">positive double</param>
    public virtual void AddEllipticalZoom(Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
        zooms.Add(new EllipticalZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
    }

    /// <summary>
    /// Returns <code>true</code>.
    /// </summary>
    public virtual bool CanLayout( LayoutGraph graph ) {
      return true;
    }

    /// <summary>
    /// Applies all added zooms to the node centers of the graph.
    /// </summary>
    public virtual void DoLayout(LayoutGraph graph) {
      // One point object is reused for every node. Its fields are reloaded from the graph before
      // each node is zoomed.
      GeomPoint.Double position = new GeomPoint.Double();
      INodeCursor cursor = graph.Nodes( );
      while( cursor.Ok ) {
        position.x = graph.GetCenterX( cursor.Node );
        position.y = graph.GetCenterY( cursor.Node );
        // Order matters: zooms do not commute, because each maps the position that the previous
        // zoom produced.
        for(int i = 0; i < zooms.Count; i++ ) {
          ((IZoomFunction)zooms.Get(i)).Apply(position);
        }
        // Only node centers move. Node sizes and edge points are left as they are.
        graph.SetCenter( cursor.Node, position.x, position.y );
        cursor.Next( );
      }
    }

		/// <summary>
		/// Radial zoom with two zoom radii and a smooth fading between
		/// the smaller <code>innerRadius</code> and the larger <code>outerRadius</code>
		/// around the point <code>(centerX, centerY)</code>.
		/// </summary>
		public static void ApplyRadialZoom(LayoutGraph graph, double centerX, double centerY,
                               double innerRadius, double outerRadius, double zoomFactor) {
			// Unlike AddRadialZoom, this changes the graph at once and keeps nothing in the
			// instance list.
			Zoom(graph, new RadialZoom(new Point2D(centerX, centerY), innerRadius,
                    outerRadius, zoomFactor));
		}

		/// <summary>
		/// Zoom with two zoom radii and a smooth fading between
		/// the smaller <code>innerRadius</code> and the larger <code>outerRadius</code>,
		/// applied separately to the horizontal and the vertical distance to the point
		/// <code>(centerX, centerY)</code>.
		/// </summary>
		public static void ApplyEllipticalZoom( LayoutGraph graph, double centerX, double centerY,
                                double innerRadius, double outerRadius, double ratio, 
                                double zoomFactor ) {
			Zoom(graph, new EllipticalZoom(new Point2D(centerX, centerY), innerRadius,
                     outerRadius, ratio, zoomFactor));
	  }

		/// <summary>
		/// Zooms the node centers of the graph with the given zoom function.
		/// </summary>
		public static void  Zoom(LayoutGraph graph, IZoomFunction zoom) {
			INodeCursor cursor = graph.Nodes();
      GeomPoint.Double position = new GeomPoint.Double();
      while( cursor.Ok ) {
        position.x = graph.GetCenterX(cursor.Node);
        position.y = graph.GetCenterY(cursor.Node);
        zoom.Apply(position);
        graph.SetCenter(cursor.Node, position.x, position.y);
        cursor.Next();
      }
		}

    /// <summary>
    /// Maps the distance r from the center to a new distance w along the same ray, so the direction
    /// to the center is kept.
    /// </summary>
    private sealed class RadialZoom : IZoomFunction
		{
	    public RadialZoom(Point2D center,double theInnerRadius,double theOuterRadius,double theZoomFactor) : this(center, theInnerRadius, theOuterRadius, 1.0, theZoomFactor) {}
	    public RadialZoom(Point2D center,double theInnerRadius,double theOuterRadius,double theRatio, double theZoomFactor) {
	      this.center = center;
	      ratio = theRatio;
	      outerRadius = theOuterRadius;
	      zoomFactor = theZoomFactor;
          // The gradient makes the fade-out curve reach slope 1 at outerRadius, matching the
          // linear part outside. Example: innerRadius 10, outerRadius 30, zoomFactor 2 gives a
          // gradient of 1/40.
          m_gradient = (zoomFactor-1)/(2*(theOuterRadius-theInnerRadius));
	      // m_y is the zoomed distance at outerRadius, which keeps w continuous there. With the
	      // numbers above, 60 - 400/40 = 50.
	      m_y = zoomFactor*theOuterRadius- m_gradient*(theOuterRadius-theInnerRadius)*(theOuterRadius-theInnerRadius);
	      innerRadius = theInnerRadius; 
		}
	    
	    public void Apply(GeomPoint.Double position) {
	      double x = position.x - center.x;
	      // The vertical offset is divided by ratio here and multiplied back at the end, so equal
	      // w/r gives an ellipse-shaped zoom. The 3-argument constructor passes ratio 1, which
	      // makes the zoom circular.
	      double y = (position.y - center.y)/ratio;
	      double r = Math.Sqrt(x * x + y * y);
	      // A node exactly on the center stays put. This also avoids dividing by r = 0 below.
	      if (r==0.0) {
	        return;
	      }
	      double w;
	      if(r < innerRadius) {
    	    w = r*zoomFactor;
    	  } 
	      else if(r < outerRadius) {
    	      // Quadratic fade between the radii. With 10, 30, 2: r = 20 gives 40 - 100/40 = 37.5.
    	      w = r*zoomFactor - (r-innerRadius)*(r-innerRadius) * m_gradient;
	      } 
          else {
 	        // Outside the ring distances only shift by m_y - outerRadius. With 10, 30, 2: r = 40
 	        // gives 60, a constant 20 further out.
 	        w = m_y + r - outerRadius;
    	  }
	      position.x=center.x+x*w/r;
	      position.y=center.y+ratio*y*w/r;
		}
	    private double innerRadius, outerRadius, zoomFactor;
         private double ratio, m_gradient, m_y;
	    private Point2D center;
	  };

    private sealed class EllipticalZoom : IZoomFunction
		{
	    public EllipticalZoom(Point2D theCenter,double theInnerRadius,double theOuterRadius, 
                  double theRatio, double theZoomFactor)
      {

	          center = theCenter;
 	        ratio = theRatio;
 	        innerRadius = theInnerRadius;
 	        outerRadius = theOuterRadius;
	          zoomFactor = theZoomFactor;
	          m_gradient = (theZoomFactor-1)/(2*(theOuterRadius-theInnerRadius));
	          m_y = theZoomFactor*theOuterRadius- m_gradient*(theOuterRadius-theInnerRadius)*(theOuterRadius-theInnerRadius);
		}


        /// <summary>
        /// Zooms the horizontal and vertical offsets independently, using the same fading profile
        /// as the radial zoom.
        /// </summary>
        public void Apply(GeomPoint.Double position) {
            double cX = position.x - center.x;
            double cY = position.y - center.y;
            double x = Math.Abs(cX);
            double h;
            // Only a node exactly on the center is skipped. A node on one axis still has its other
            // coordinate zoomed.
            if (x == 0.0 && cY == 0.0) {
                return;
            } else if (x < innerRadius) {
                h = x*zoomFactor;
            } else if (x < outerRadius) {
                h = (x*zoomFactor - (x-innerRadius)*(x-innerRadius)*m_gradient);
            } else {
                h = m_y + x-outerRadius;
            }
            // The zoomed distance is applied with the sign of the original offset. When cX is 0, h
            // is 0 as well.
            position.x = center.x + ((cX > 0.0) ? h : -h);
            // The vertical offset is scaled by ratio before zooming, and the result is divided
            // back by ratio.
            x = Math.Abs(cY) * ratio;
            if (x < innerRadius) {
                h = x*zoomFactor;
            } else if (x < outerRadius) {
                h = (x*zoomFactor - (x-innerRadius)*(x-innerRadius)*m_gradient);
            } else {
                h = m_y + x-outerRadius;
            }
            position.y = center.y + ((cY > 0.0) ? h : -h) / ratio;
        }
    
		/// <summary>
		/// center of the zoom
		/// </summary>
		private Point2D center;
		/// <summary>
		/// zoom radius: inner area around center
		/// </summary>
		private double innerRadius;
		private double ratio;
		private double outerRadius;
		private double zoomFactor;
            private double m_gradient;
            private double m_y;
	   };

    /// <summary>
    /// Determines the new position of a node after the zoom.
    /// </summary>
    public interface IZoomFunction
		{
	  void Apply(GeomPoint.Double position);
		};

  }

}
