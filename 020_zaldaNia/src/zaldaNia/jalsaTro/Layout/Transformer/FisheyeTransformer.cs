namespace zaldaNia.jalsaTro.Layout.Transformer {
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using Math = System.Math;
	public class FisheyeTransformer : ILayouter {
		/// <summary>
		/// Zooms in insertion order. When the list is empty, DoLayout writes each center back
		/// unchanged.
		/// </summary>
		private IList fZoomMethods;
		public FisheyeTransformer() {
			this.fZoomMethods = new zaldaNia.jalsaTro.Util.ArrayList();
		}
		public virtual void AddRadialZoom(YPoint center,double innerRadius,double outerRadius, double zoomFactor) {
			this.fZoomMethods.Add(new FisheyeTransformer.RadialZoom(center, innerRadius, outerRadius, zoomFactor));
		}
		public virtual void AddRectangularZoom(YPoint center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
			this.fZoomMethods.Add(new FisheyeTransformer.RectangularZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
		}
		public virtual bool CanLayout(LayoutGraph graph) {
			return true;
		}
		public virtual void DoLayout(LayoutGraph graph) {
			// One point object is reused for every node. Each zoom transforms the output of the
			// previous one, so the order of the Add calls changes the result.
			Point2D.Double position = new Point2D.Double();
			INodeCursor nodes = graph.NodeCursor();
			for (;nodes.Ok; nodes.Next()) {
				position.X = graph.GetCenterX(nodes.Node);
				position.Y = graph.GetCenterY(nodes.Node);
				for (int i = 0; i < this.fZoomMethods.Count; i++) {
					FisheyeTransformer.IZoom zoom = (FisheyeTransformer.IZoom) this.fZoomMethods.Get(i);
					zoom.Transform(position);
				}
				graph.SetCenter(nodes.Node,position.X,position.Y);
			}
		}
		public static void ZoomRadial(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor) {
			Zoom(graph, new FisheyeTransformer.RadialZoom(new YPoint(centerX, centerY), innerRadius, outerRadius, zoomFactor));
		}
		public static void ZoomRectangular(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
			Zoom(graph, new FisheyeTransformer.RectangularZoom(new YPoint(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
		}
		/// <summary>
		/// Runs the same per-node loop as DoLayout for a single zoom, without instance state.
		/// </summary>
		public static void Zoom(LayoutGraph graph, FisheyeTransformer.IZoom zoom) {
			Point2D.Double position = new Point2D.Double();
			INodeCursor nodes = graph.NodeCursor();
			for (;nodes.Ok; nodes.Next()) {
				position.X = graph.GetCenterX(nodes.Node);
				position.Y = graph.GetCenterY(nodes.Node);
				zoom.Transform(position);
				graph.SetCenter(nodes.Node,position.X,position.Y);
			}
		}
		sealed class RadialZoom : FisheyeTransformer.IZoom {
			readonly  YPoint fCenter;
			readonly  double fInnerRadius;
			readonly  double fOuterRadius;
			readonly  double fQuadraticFactor;
			readonly  double fOffset;
			readonly  double fZoomFactor;
			readonly  double fAspectRatio;
			/// <summary>
			/// An aspect ratio of 1 makes the zoom region circular.
			/// </summary>
			public RadialZoom(YPoint center, double innerRadius, double outerRadius, double zoomFactor) : this(center,innerRadius,outerRadius,1d,zoomFactor) {
			}
			public RadialZoom(YPoint center, double innerRadius, double outerRadius, double aspectRatio, double zoomFactor) {
				fCenter = center;
				fInnerRadius = innerRadius;
				fOuterRadius = outerRadius;
				fAspectRatio = aspectRatio;
				fZoomFactor = zoomFactor;
				// This setup makes the middle band meet the outer one smoothly. At outerRadius the
				// middle value equals fOffset, and its slope there is zoomFactor minus (zoomFactor
				// - 1), which is 1. For example, with inner 10, outer 30 and zoom 3, q is 0.05 and
				// fOffset is 90 - 20 = 70.
				fQuadraticFactor = (zoomFactor - 1d) / (2d * (outerRadius - innerRadius));
				fOffset = zoomFactor * outerRadius - fQuadraticFactor * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
			/// <summary>
			/// Inside innerRadius, distance is scaled by zoomFactor, and the band up to outerRadius
			/// is eased. Beyond that band, points are pushed out by the constant fOffset -
			/// outerRadius. With the example values, distance 5 becomes 15, 20 becomes 55 and 40
			/// becomes 80.
			/// </summary>
			public void Transform(Point2D.Double position) {
				double ratioX = position.X - fCenter.X;
				// Dividing y by the aspect ratio turns an elliptical region into a circular test.
				// The final step multiplies y back.
				double ratioY = (position.Y - fCenter.Y) / fAspectRatio;
				double distance = Math.Sqrt(ratioX * ratioX + ratioY * ratioY);
				// A point on the center stays where it is, which also prevents the division by
				// distance below.
				if (distance == 0) {
					return;
				}
				double factor;
				if (distance < fInnerRadius) {
					factor = distance * fZoomFactor;
				}
				else if (distance < fOuterRadius) {
					factor = distance * fZoomFactor - (distance - fInnerRadius) * (distance - fInnerRadius) * fQuadraticFactor;
				}
				else {
					factor = fOffset + distance - fOuterRadius;
				}
				// The new distance is laid along the original direction by scaling the offset
				// vector by factor/distance.
				position.X = fCenter.X + ratioX * factor / distance;
				position.Y = fCenter.Y + fAspectRatio * ratioY * factor / distance;
			}
		}
		sealed class RectangularZoom : FisheyeTransformer.IZoom {
			readonly  YPoint fCenter;
			readonly  double fOuterRadius;
			readonly  double fRatio;
			readonly  double fQuadraticFactor;
			readonly  double fInnerRadius;
			readonly  double fZoomFactor;
			readonly  double fOffset;
			public RectangularZoom(YPoint center,double innerRadius,double outerRadius,double ratio, double zoomFactor) {
				fCenter = center;
				fInnerRadius = innerRadius;
				fOuterRadius = outerRadius;
				fRatio = ratio;
				fZoomFactor = zoomFactor;
				fQuadraticFactor = (zoomFactor - 1d) / (2d * (outerRadius - innerRadius));
				fOffset = zoomFactor * outerRadius - fQuadraticFactor * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}
			/// <summary>
			/// Applies the same three-band mapping to |xdist| and, after scaling by fRatio, to
			/// |ydist|, so each axis moves independently.
			/// </summary>
			public void Transform(Point2D.Double position) {
				double xdist = position.X - fCenter.X;
				double ydist = position.Y - fCenter.Y;
				// Only a point exactly at the center returns early. If just one offset is zero,
				// its factor is 0 and that coordinate lands on the center line.
				if (xdist == 0 && ydist == 0) {
					return;
				}
				double distance = Math.Abs(xdist);
				double factor;
				if (distance < fInnerRadius) {
					factor = distance * fZoomFactor;
				}
				else if (distance < fOuterRadius) {
					factor = distance * fZoomFactor - (distance - fInnerRadius) * (distance - fInnerRadius) * fQuadraticFactor;
				}
				else {
					factor = fOffset + distance - fOuterRadius;
				}
				// The bands work on absolute distances, so the sign of the original offset is put
				// back here.
				position.X = fCenter.X + (xdist > 0 ? factor : -factor);
				// The vertical distance is multiplied by the ratio before the radius tests. The
				// resulting factor is divided by the ratio again before it is used as an offset.
				distance = Math.Abs(ydist) * fRatio;
				if (distance < fInnerRadius) {
					factor = distance * fZoomFactor;
				}
				else if (distance < fOuterRadius) {
					factor = distance * fZoomFactor - (distance - fInnerRadius) * (distance - fInnerRadius) * fQuadraticFactor;
				}
				else {
					factor = fOffset + distance - fOuterRadius;
				}
				position.Y = fCenter.Y + (ydist > 0 ? factor : -factor) / fRatio;
			}
		}
		public interface IZoom {
			void Transform(Point2D.Double position);
		}
	}
}
