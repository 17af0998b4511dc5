using System;

using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// Transforms node coordinates of a given graph and therefore its geometric appearance.
	/// This class provides methods to zoom node coordinates by a given zoom factor depending 
	/// on their spatial distance to a given center point.
	/// </summary>
	public class Zoomer : IGraphLayouter
	{
		/// <summary>
		/// Zooms in the order they were added. Each later zoom works on the output of the earlier
		/// ones.
		/// </summary>
		private IList zoomables;

		/// <summary>
		/// Initializes a new instance of <see cref="Zoomer"/>.
		/// </summary>
		public Zoomer()
		{
			// An empty list makes DoLayout write every node's current coordinates back unchanged.
			this.zoomables = new ArrayList();
		}


		/// <summary>
		/// Adds a circular zoom to this instance's list of coordinate zooms.
		/// </summary>
		public virtual void AddCircularZoom(YPoint center, double innerRadius, double outerRadius, double zoomFactor)
		{
			// This uses the four-argument CircularZoom constructor, so the vertical ratio is 1.0
			// and the zoom is truly circular.
			this.zoomables.Add(new CircularZoom(center, innerRadius, outerRadius, zoomFactor));
		}


		/// <summary>
		/// Adds an elliptical zoom with a modified (y-)radius to this instance's list of coordinate zooms.
		/// </summary>
		public virtual void AddEllipticalZoom(YPoint center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			// The x and y offsets are mapped separately; ratio scales only the vertical distance.
			this.zoomables.Add(new EllipticalZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
		}


		/// <summary>
		/// Determines whether this instance can zoom the specified graph.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This implementation always returns <see langword="true"/>.
		/// </para>
		/// </remarks>
		/// <seealso cref="DoLayout"/>
		public virtual bool CanLayout(LayoutGraph graph)
		{
			// There is no precondition on the graph, so any graph is accepted, including an empty
			// one.
			return true;
		}


		/// <summary>
		/// Actually performs a zoom on the coordinates of specified graph.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This implementation zooms the coordinates of all nodes with respect to this instance's list of zooms.
		/// </para>
		/// </remarks>
		/// <seealso cref="CanLayout"/>
		public virtual void DoLayout(LayoutGraph graph)
		{
			// One point object is reused for every node, so no allocation happens per node.
			Point2D.Double helpPoint = new Point2D.Double();

			// Go through a loop for all graph nodes.
			INodeCursor nodes = graph.Nodes();

			// Each node's final position is the result of all zooms in list order. Reordering the
			// zooms can change the result.
			while(nodes.Ok)
			{
				helpPoint.X = graph.GetX(nodes.Node);
				helpPoint.Y = graph.GetY(nodes.Node);

				// Go through a loop for all zooms.
				for(int i = 0; i < this.zoomables.Count; i++)
				{
					// The cast holds only because AddCircularZoom and AddEllipticalZoom add only
					// IZoom instances.
					IZoom zoom = (IZoom)this.zoomables.Get(i);

					// Set new node coordinates.
					zoom.Apply(helpPoint);
				}

				// Assign new coordinates to the node.			
				graph.SetLocation(nodes.Node, helpPoint.X, helpPoint.Y);

				// Advancing after SetLocation keeps the cursor on the node that was just written.
				nodes.Next();
			}
		}


		/// <summary>
		/// Performs a circular zoom on the specified graph.
		/// </summary>
		/// <param name="graph">The graph to be zoomed.</param>
		/// <param name="centerX">The x-coordinate of the zoom center.</param>
		/// <param name="centerY">The y-coordinate of the zoom center.</param>
		/// <param name="innerRadius">The radius of the inner circle.</param>
		/// <param name="outerRadius">The radius of the outer circle.</param>
		/// <param name="zoomFactor">The zoom factor inside the inner circle.</param>
		public static void ApplyCircularZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
		{
			// This applies one zoom once, without touching any instance's zoom list.
			Zoom(
				graph,
				new CircularZoom(
					new YPoint(centerX, centerY),
					innerRadius,
					outerRadius,
					zoomFactor
				)
			);
		}


		/// <summary>
		/// Performs an elliptical zoom on the specified graph.
		/// </summary>
		/// <param name="graph">The graph to be zoomed.</param>
		/// <param name="centerX">The x-coordinate of the zoom center.</param>
		/// <param name="centerY">The y-coordinate of the zoom center.</param>
		/// <param name="innerRadius">The inner radius.</param>
		/// <param name="outerRadius">The outer radius.</param>
		/// <param name="ratio">The factor applied to the vertical distance from the center.</param>
		/// <param name="zoomFactor">The zoom factor inside the inner radius.</param>
		public static void ApplyEllipticalZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			// The zoom is built per call and discarded afterwards.
			Zoom(
				graph,
				new EllipticalZoom(
					new YPoint(centerX, centerY),
					innerRadius,
					outerRadius,
					ratio,
					zoomFactor
				)
			);
		}


		/// <summary>
		/// This applies a single zoom to every node of the graph in cursor order. Coordinates are
		/// read with GetX/GetY and written back with SetLocation.
		/// </summary>
		public static void Zoom(LayoutGraph graph, IZoom zoom)
		{
			// One point object is reused across all nodes.
			Point2D.Double helpPoint = new Point2D.Double();

			// Go through a loop for all graph nodes.
			INodeCursor nodes = graph.Nodes();

			while(nodes.Ok)
			{
				helpPoint.X = graph.GetX(nodes.Node);
				helpPoint.Y = graph.GetY(nodes.Node);

				// Set new node coordinates.
				zoom.Apply(helpPoint);

				// Assign new coordinates to the node.			
				graph.SetLocation(nodes.Node, helpPoint.X, helpPoint.Y);

				// Every node is visited exactly once; an empty graph leaves nothing changed.
				nodes.Next();
			}
		}


		/// <summary>
		/// A circular zoom uses an inner and outer radius to determine the zoom factor
		/// based on the distance of a point from the center point.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The zoom factor of the outer radius is 1.0.
		/// </para>
		/// </remarks>
		private sealed class CircularZoom : IZoom
		{
			/// <summary>
			/// The fixed point: nodes lying exactly on it are never moved.
			/// </summary>
			private YPoint	center;
			private double	innerRadius;
			private double	outerRadius;
			/// <summary>
			/// Equals (zoomFactor - 1) / (2 * (outer - inner)), so the middle band's slope falls
			/// from zoomFactor at the inner radius to 1 at the outer radius.
			/// </summary>
			private double	factor1; // A coefficient for the interpolation in the medium radius area.
			/// <summary>
			/// The new distance at the outer radius. Beyond it, distances only shift by a constant,
			/// so the spacing of outer nodes is kept.
			/// </summary>
			private double	factor2; // A constant for the interpolation in the medium radius area.
			private double	zoomFactor;	// Multiplicand for radii which are smaller than the inner circle.

			/// <summary>
			/// Vertical offsets are divided by this before measuring the distance and multiplied
			/// back afterwards, which turns circles into ellipses.
			/// </summary>
			private double	m_ratio;	// factor for the distance from the center in the y axis

			public CircularZoom(YPoint center, double innerRadius, double outerRadius, double factor) : 
				this(center, innerRadius, outerRadius, 1.0d, factor)
			{
			}

			/// <summary>
			/// The precomputed values assume outerRadius differs from innerRadius; if they are
			/// equal, factor1 divides by zero.
			/// </summary>
			public CircularZoom(YPoint center, double innerRadius, double outerRadius, double ratio, double factor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.zoomFactor = factor;
				m_ratio = ratio;

				// Precalculate these, because they are needed for every call to the Apply() method.
				this.factor1 = (factor - 1.0d) / (2 * (outerRadius - innerRadius));
				// Same example: factor2 = 2 * 20 - 0.05 * 100 = 35, the middle formula evaluated
				// at distance 20.
				this.factor2 = factor * outerRadius - this.factor1 * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			/// <summary>
			/// The point is moved along its ray from the centre, so its direction stays the same
			/// and only its distance changes.
			/// </summary>
			public void Apply(Point2D.Double position)
			{
				// Calculate the current radius.
				double width = position.X - center.X;
				// Measuring in ratio-scaled space means equal distances form an ellipse with
				// vertical semi-axis ratio times the horizontal one.
				double height = (position.Y - center.Y) / m_ratio;
				
				// This is the distance in the scaled space, not the true Euclidean distance.
				double distance = Math.Sqrt(width * width+ height*height);;

				// '0' is not a valid radius.
				if (distance == 0)
				{
					// A point on the centre has no direction to scale along, and the division
					// below would be 0 / 0.
					return;
				}

				double multiplier;

				// The distance is in the inner circle.
				if (distance < innerRadius)
				{
					// Here the multiplier is the new distance. Example: zoom 2 and distance 5
					// gives 10.
					multiplier = distance * zoomFactor;
				}
				// The distance is outside of the inner circle.
				else if (distance < outerRadius)
				{
					// Example with inner 10, outer 20, zoom 2: distance 15 gives 30 - 25 * 0.05 =
					// 28.75.
					multiplier = distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * this.factor1;
				}
				// The distance is outside the outer circle.
				else
				{
					// Example: distance 30 gives 35 + 10 = 45. Points farther out are moved by a
					// constant outward shift.
					multiplier = this.factor2 + distance - outerRadius;
				}

				// multiplier / distance is the stretch factor applied along the original
				// direction.
				position.X = center.X + width * multiplier / distance;
				// Multiplying by ratio undoes the earlier division, which returns the y offset to
				// real units.
				position.Y = center.Y + m_ratio*height * multiplier / distance;
			}
		}


		/// <summary>
		/// An elliptical zoom uses an inner and outer radius to determine the zoom factor
		/// separately for the horizontal and the vertical distance of a point from the center point.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The zoom factor of the outer radius is 1.0.
		/// </para>
		/// </remarks>
		private sealed class EllipticalZoom : IZoom
		{
			private YPoint	center;
			private double	innerRadius;
			private double	outerRadius;
			/// <summary>
			/// Same meaning as factor1 in CircularZoom: (zoomFactor - 1) / (2 * (outer - inner)).
			/// </summary>
			private double	factor; // A coefficient for the interpolation in the medium radius area.
			/// <summary>
			/// Same meaning as factor2 in CircularZoom: the new distance at the outer radius.
			/// </summary>
			private double	factor2; // A constant for the interpolation in the medium radius area.
			private double	zoomFactor;	// Multiplicand for radii which are smaller than the inner circle.

			private double	m_ratio;

			/// <summary>
			/// This takes ratio before factor, unlike the argument order of the circular
			/// constructor.
			/// </summary>
			public EllipticalZoom(YPoint center, double innerRadius, double outerRadius, double ratio, double factor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.m_ratio = ratio;
				this.zoomFactor = factor;

				// Precalculate these, because they are needed for every call to the Apply() method.
				this.factor = (factor - 1.0d) / (2 * (outerRadius - innerRadius));
				this.factor2 = factor * outerRadius - this.factor * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			/// <summary>
			/// Each axis is mapped on its own with the same radial profile, so horizontal and
			/// vertical offsets do not affect each other.
			/// </summary>
			public void Apply(Point2D.Double position)
			{
				// Calculate the current radius.
				
				double width = position.X - center.X;
				// The raw vertical offset; ratio is applied only when the y distance is measured.
				double height = position.Y - center.Y;

				// The x mapping depends only on the horizontal offset.
				double distance = Math.Abs(width);

				// '0' is not a valid radius for the x mapping; a point with the same x as the
				// centre keeps its x, and its y is still mapped below.
				double multiplier;

				// The distance is in the inner circle.
				if (distance < innerRadius)
				{
					multiplier = distance * this.zoomFactor;
				}
				// The distance is outside of the inner circle.
				else if (distance < outerRadius)
				{
					multiplier = distance * this.zoomFactor - (distance - innerRadius) * (distance - innerRadius) * this.factor;
				}
				// The distance is outside the outer circle.
				else
				{
					multiplier = this.factor2 + distance - outerRadius;
				}

				// width / distance is the sign of the offset, so the point stays on its side of
				// the centre.
				if (distance != 0)
				{
					position.X = center.X + width * multiplier / distance;
				}

				// The vertical distance is scaled by ratio before the same profile is applied.
				distance = Math.Abs(height)*m_ratio;

				// The distance is in the inner circle.
				if (distance < innerRadius)
				{
					multiplier = distance * this.zoomFactor;
				}
				// The distance is outside of the inner circle.
				else if (distance < outerRadius)
				{
					multiplier = distance * this.zoomFactor - (distance - innerRadius) * (distance - innerRadius) * this.factor;
				}
				// The distance is outside the outer circle.
				else
				{
					multiplier = this.factor2 + distance - outerRadius;
				}

				// The multiplier is divided by ratio again to give the new vertical offset. A zero
				// height takes the negative branch.
				position.Y = center.Y + (height > 0 ? multiplier : -multiplier) / m_ratio;
			}
		}

		/// <summary>
		/// Implementations rewrite the given point in place instead of returning a new one.
		/// </summary>
		public interface IZoom
		{
			void Apply(Point2D.Double position);
		}


	}
}
