/*
 * Moves node positions through fisheye transforms that magnify the region around a center point. A
 * transformer receives a qrjctcj.Double holding a node's two coordinates and rewrites it in place;
 * the caller then stores the result with hnhlmpjin. The static helpers apply a single transformer
 * once. An instance collects transformers through AddCircularZoom and AddEllipticalZoom, and
 * DoLayout chains them in the order they were added, so each one sees the output of the previous
 * one.
 */
using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Transformer {
	public class FisheyeLayouter : ILayouter
	{
		public FisheyeLayouter()
		{
			this.transformers = new jy();
		}

		/// <summary>
		/// Builds a one-off circular transformer and applies it once; the instance's transformer
		/// list is not involved.
		/// </summary>
		public static void ApplyCircularZoom(rcfjphdgcmr graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
		{
			FisheyeLayouter.Zoom(graph, new FisheyeLayouter.CircularFisheye(new hjblml(centerX, centerY), innerRadius, outerRadius, zoomFactor));
		}

		public static void ApplyEllipticalZoom(rcfjphdgcmr graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			FisheyeLayouter.Zoom(graph, new FisheyeLayouter.EllipticalFisheye(new hjblml(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
		}

		/// <summary>
		/// Reads each node's coordinates into one reused qrjctcj.Double, lets the transformer
		/// rewrite them, and stores them back; a and b are overwritten before every call, so
		/// nothing carries over between nodes.
		/// </summary>
		public static void Zoom(rcfjphdgcmr graph, FisheyeLayouter.IPointTransformer zoom)
		{
			qrjctcj.Double r = new qrjctcj.Double();
			INodeCursor nodeCursor = graph.cbhedpomtokpf();
			while (nodeCursor.Ok)
			{
				r.a = graph.atcntrdrjm(nodeCursor.Node);
				r.b = graph.piignflfdp(nodeCursor.Node);
				zoom.Transform(r);
				graph.hnhlmpjin(nodeCursor.Node, r.a, r.b);
				nodeCursor.Next();
			}
		}

		public virtual void AddCircularZoom(hjblml center, double innerRadius, double outerRadius, double zoomFactor)
		{
			this.transformers.Add(new FisheyeLayouter.CircularFisheye(center, innerRadius, outerRadius, zoomFactor));
		}

		public virtual void AddEllipticalZoom(hjblml center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
		{
			this.transformers.Add(new FisheyeLayouter.EllipticalFisheye(center, innerRadius, outerRadius, ratio, zoomFactor));
		}

		/// <summary>
		/// Accepts any graph, so a CanLayout check never rejects this layouter.
		/// </summary>
		public virtual bool CanLayout(rcfjphdgcmr graph)
		{
			return true;
		}

		/// <summary>
		/// Unlike Zoom, each node runs through all stored transformers in insertion order; with
		/// none added, positions are written back unchanged.
		/// </summary>
		public virtual void DoLayout(rcfjphdgcmr graph)
		{
			qrjctcj.Double position = new qrjctcj.Double();
			INodeCursor nodeCursor = graph.cbhedpomtokpf();
			while (nodeCursor.Ok)
			{
				position.a = graph.atcntrdrjm(nodeCursor.Node);
				position.b = graph.piignflfdp(nodeCursor.Node);
				for (int i = 0; i < this.transformers.Count; i++)
				{
					FisheyeLayouter.IPointTransformer transformer = (FisheyeLayouter.IPointTransformer)this.transformers.Get(i);
					transformer.Transform(position);
				}
				graph.hnhlmpjin(nodeCursor.Node, position.a, position.b);
				nodeCursor.Next();
			}
		}

		/// <summary>
		/// Transformers in the order they were added, read by index in DoLayout.
		/// </summary>
		private IList transformers;

		public interface IPointTransformer
		{
			void Transform(qrjctcj.Double position);
		}

		/// <summary>
		/// A radial fisheye: distances below innerRadius are scaled by zoomFactor, a quadratic
		/// falloff bends the curve between the two radii, and beyond outerRadius points are shifted
		/// outward by a constant amount.
		/// </summary>
		private sealed class CircularFisheye : FisheyeLayouter.IPointTransformer
		{
			private hjblml center;

			private double innerRadius;

			private double outerRadius;

			private double zoomFactor;

			private double falloff;

			private double outerShift;

			private double ratio;

			/// <summary>
			/// The circular case: a ratio of 1.0 leaves the y axis unscaled.
			/// </summary>
			public CircularFisheye(hjblml center, double innerRadius, double outerRadius, double zoomFactor) : this(center, innerRadius, outerRadius, 1.0, zoomFactor)
			{
			}

			public CircularFisheye(hjblml center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.zoomFactor = zoomFactor;
				this.ratio = ratio;
				// falloff makes the slope zoomFactor - 2(d - inner)·falloff drop to exactly 1 at
				// outerRadius, and outerShift is the value of the middle formula there, so the
				// mapping stays continuous and smooth. Example: inner 10, outer 30 and zoom 3 give
				// a falloff of 0.05 and an outerShift of 90 - 20 = 70.
				this.falloff = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
				this.outerShift = zoomFactor * outerRadius - this.falloff * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			public void Transform(qrjctcj.Double position)
			{
				double dx = position.a - this.center.a;
				// Dividing by ratio stretches the circle into an ellipse along y; the y result is
				// multiplied back by ratio on the way out.
				double dy = (position.b - this.center.b) / this.ratio;
				double distance = Math.Sqrt(dx * dx + dy * dy);
				// A node exactly at the center stays there, and the division by distance further
				// down never sees zero.
				if (distance == 0.0)
				{
					return;
				}
				// With the numbers above, d 5 maps to 15, d 20 maps to 60 - 100·0.05 = 55, and d
				// 40 maps to 70 + 10 = 80.
				double newDistance;
				if (distance < this.innerRadius)
				{
					newDistance = distance * this.zoomFactor;
				}
				else if (distance < this.outerRadius)
				{
					newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.falloff;
				}
				else
				{
					newDistance = this.outerShift + distance - this.outerRadius;
				}
				// Scaling dx and dy by newDistance/distance keeps the direction from the center
				// and changes only the distance.
				position.a = this.center.a + dx * newDistance / distance;
				position.b = this.center.b + this.ratio * dy * newDistance / distance;
			}
		}

		/// <summary>
		/// Applies the same one-dimensional profile to the x and y offsets separately, so each axis
		/// is magnified on its own rather than along the radius.
		/// </summary>
		private sealed class EllipticalFisheye : FisheyeLayouter.IPointTransformer
		{
			private hjblml center;

			private double ratio;

			private double innerRadius;

			private double outerRadius;

			private double zoomFactor;

			private double falloff;

			private double outerShift;

			public EllipticalFisheye(hjblml center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
			{
				this.center = center;
				this.innerRadius = innerRadius;
				this.outerRadius = outerRadius;
				this.ratio = ratio;
				this.zoomFactor = zoomFactor;
				this.falloff = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
				this.outerShift = zoomFactor * outerRadius - this.falloff * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			public void Transform(qrjctcj.Double position)
			{
				double dx = position.a - this.center.a;
				double dy = position.b - this.center.b;
				// x uses the absolute horizontal offset, and the sign is restored when the
				// position is written.
				double distance = Math.Abs(dx);
				double newDistance;
				if (distance < this.innerRadius)
				{
					newDistance = distance * this.zoomFactor;
				}
				else if (distance < this.outerRadius)
				{
					newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.falloff;
				}
				else
				{
					newDistance = this.outerShift + distance - this.outerRadius;
				}
				position.a = this.center.a + (dx > 0.0 ? newDistance : -newDistance);
				// The y distance is multiplied by ratio here and divided by it again when the
				// position is written back.
				distance = Math.Abs(dy) * this.ratio;
				if (distance < this.innerRadius)
				{
					newDistance = distance * this.zoomFactor;
				}
				else if (distance < this.outerRadius)
				{
					newDistance = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.falloff;
				}
				else
				{
					newDistance = this.outerShift + distance - this.outerRadius;
				}
				position.b = this.center.b + (dy > 0.0 ? newDistance : -newDistance) / this.ratio;
			}
		}
	}
}
