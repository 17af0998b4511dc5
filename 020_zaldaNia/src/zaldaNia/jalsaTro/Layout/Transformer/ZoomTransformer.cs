/*
 * Moves node centers through zooms that rescale distance from a center point. DoLayout passes
 * every node center through each registered zoom in turn and writes the result back with
 * SetCenter; the static helpers do the same for a single zoom. A radial zoom rescales the distance
 * along the ray from its center, and an elliptical zoom applies the same piecewise curve to each
 * axis on its own.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// CanLayout always returns true; DoLayout only reads and sets node centers.
	/// </summary>
	public class ZoomTransformer: ILayouter
	{
		/// <summary>
		/// Zooms in the order they were added; DoLayout chains them, so each one sees the previous
		/// one's result.
		/// </summary>
		private IList zooms;
		
		public ZoomTransformer()
		{
			this.zooms = new ArrayList();
		}
		
		public virtual void AddRadialZoom(Point2D center, double innerRadius, double outerRadius, double zoomFactor)
		{
			this.zooms.Add(new RadialZoom(center,innerRadius,outerRadius,zoomFactor));
		}
		
		public virtual void AddEllipticalZoom(Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			this.zooms.Add(new EllipticalZoom(center,innerRadius,outerRadius,ratio,zoomFactor));
		}
		
		public virtual bool CanLayout(LayoutGraph graph)
		{
			return true;
		}
		
		public virtual void DoLayout(LayoutGraph graph)
		{
			GeomPoint.Double position = new GeomPoint.Double();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				position.X = graph.GetCenterX(nodeCursor.Node);
				position.Y = graph.GetCenterY(nodeCursor.Node);
				for (int i = 0;i < this.zooms.Count;i++)
				{
					// Each zoom moves the position left by the earlier ones, so the result depends
					// on insertion order.
					IZoom zoom = (IZoom) this.zooms.Get(i);
					zoom.ApplyZoom(position);
				}
				graph.SetCenter(nodeCursor.Node,position.X,position.Y);
				nodeCursor.Next();
			}
		}
		
		public static void ZoomRadially(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
		{
			Zoom(graph,new RadialZoom(new Point2D(centerX,centerY),innerRadius,outerRadius,zoomFactor));
		}
		
		public static void ZoomElliptically(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			Zoom(graph,new EllipticalZoom(new Point2D(centerX,centerY),innerRadius,outerRadius,ratio,zoomFactor));
		}
		
		/// <summary>
		/// Applies one zoom to every node center, the same as DoLayout with a single registered
		/// zoom.
		/// </summary>
		public static void Zoom(LayoutGraph graph, IZoom zoom)
		{
			GeomPoint.Double position = new GeomPoint.Double();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				position.X = graph.GetCenterX(nodeCursor.Node);
				position.Y = graph.GetCenterY(nodeCursor.Node);
				zoom.ApplyZoom(position);
				graph.SetCenter(nodeCursor.Node,position.X,position.Y);
				nodeCursor.Next();
			}
		}
		
		/// <summary>
		/// A zoom rewrites the given position in place instead of returning a new point.
		/// </summary>
		public interface IZoom
		{
			void ApplyZoom(GeomPoint.Double position);
		}
		
		private sealed class RadialZoom: IZoom
		{
			private Point2D center;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			private double quadraticFactor;
			private double offset;
			private double ratio;
			
			/// <summary>
			/// A ratio of 1 leaves dy unscaled, so the zone is a circle.
			/// </summary>
			public RadialZoom(Point2D center, double innerRadius, double outerRadius, double zoomFactor): this(center,innerRadius,outerRadius,1,zoomFactor)
			{
			}
			
			public RadialZoom(Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.zoomFactor = zoomFactor;
				this.ratio = ratio;
				// Chosen so that the middle-ring curve has slope 1 at outerRadius, matching the
				// outer ring; for example, innerRadius 10, outerRadius 20 and zoomFactor 2 give 1
				// / (2*10) = 0.05.
				this.quadraticFactor = (zoomFactor - 1) / (2 * (outerRadius - innerRadius));
				// The middle-ring value at outerRadius, so the outer ring continues without a
				// jump; with the numbers above, 2*20 - 0.05*100 = 35.
				this.offset = zoomFactor * outerRadius - this.quadraticFactor * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
			
			public void ApplyZoom(GeomPoint.Double position)
			{
				double dx = position.X - this.center.X;
				// Dividing by ratio turns the elliptical zone into a circle; the final y
				// assignment multiplies by ratio to undo it.
				double dy = (position.Y - this.center.Y) / ratio;
				double distance = Math.Sqrt(dx * dx + dy * dy);
				// The center stays fixed, which also keeps the later division by distance from
				// dividing by zero.
				if (distance == 0)
				{
					return;
				}
				double scaling;
				// Three rings: inside innerRadius the distance is multiplied by zoomFactor, up to
				// outerRadius a quadratic term bends it back, and beyond that it is shifted by the
				// constant offset. With 10, 20 and 2, a distance of 5 becomes 10, 15 becomes 30 -
				// 25*0.05 = 28.75, and 30 becomes 35 + 10 = 45.
				if (distance < innerRadius)
				{
					scaling = distance * zoomFactor;
				}
				else if (distance < this.outerRadius)
				{
					scaling = distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * this.quadraticFactor;
				}
				else
				{
					scaling = this.offset + distance - this.outerRadius;
				}
				// Moves the point along its ray from the center so that its new distance is
				// scaling.
				position.X = this.center.X + dx * scaling / distance;
				position.Y = this.center.Y + ratio * dy * scaling / distance;
			}
		}
		
		/// <summary>
		/// Unlike RadialZoom, this maps x and y independently through the same piecewise curve,
		/// using |dx| and |dy|*ratio as the distances.
		/// </summary>
		private sealed class EllipticalZoom: IZoom
		{
			private Point2D center;
			private double ratio;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			private double quadraticFactor;
			private double offset;
			
			public EllipticalZoom(Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.ratio = ratio;
				this.zoomFactor = zoomFactor;
				this.quadraticFactor = (zoomFactor - 1) / (2 * (outerRadius - innerRadius));
				this.offset = zoomFactor * outerRadius - this.quadraticFactor * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
			
			public void ApplyZoom(GeomPoint.Double position)
			{
				double dx = position.X - this.center.X;
				double dy = position.Y - this.center.Y;
				double distance = Math.Abs(dx);
				// Only the center itself leaves the method here; it is a fixed point.
				if (distance == 0 && dy == 0)
				{
					return;
				}
				// The x axis: |dx| goes through the same three rings, and the sign of dx is put
				// back.
				if (distance < this.innerRadius)
				{
					double scalingx = distance * this.zoomFactor;
					position.X = this.center.X + (dx > 0?scalingx:- scalingx);
				}
				else if (distance < this.outerRadius)
				{
					double scalingx = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.quadraticFactor;
					position.X = this.center.X + (dx > 0?scalingx:- scalingx);
				}
				else
				{
					double scalingx = this.offset + distance - this.outerRadius;
					position.X = this.center.X + (dx > 0?scalingx:- scalingx);
				}
				
				// dy is multiplied by ratio here, whereas RadialZoom divides by it. The y result
				// is divided back afterwards.
				distance = Math.Abs(dy) * this.ratio;
				
				// For example, ratio 2 and dy 3 give a distance of 6; with innerRadius 10 and
				// zoomFactor 2, the new dy is 12 / 2 = 6.
				if (distance < this.innerRadius)
				{
					double scalingy = distance * this.zoomFactor;
					position.Y = this.center.Y + (dy > 0?scalingy:- scalingy) / this.ratio;
				}
				else if (distance < this.outerRadius)
				{
					double scalingy = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.quadraticFactor;
					position.Y = this.center.Y + (dy > 0?scalingy:- scalingy) / this.ratio;
				}
				else
				{
					double scalingy = this.offset + distance - this.outerRadius;
					position.Y = this.center.Y + (dy > 0?scalingy:- scalingy) / this.ratio;
				}
			}
		}
	}
}
