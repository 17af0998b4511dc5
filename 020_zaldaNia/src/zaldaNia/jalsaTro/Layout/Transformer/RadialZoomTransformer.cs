/*
 * Moves node centers with radial zoom functions that magnify distances around a center point. Each
 * function maps a distance piecewise: multiplied by zoomFactor inside innerRadius, reduced by a
 * quadratic term up to outerRadius, and shifted by a constant beyond it, with the pieces meeting
 * in value and slope. Layout applies every stored zoom to each node in insertion order, while the
 * static methods apply one function directly. The circular variant scales along the ray from the
 * center; the elliptical variant maps x and y separately.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer {
    public class RadialZoomTransformer : ILayouter {
        /// <summary>
        /// Only AddCircularZoom and AddEllipticalZoom add to this list and nothing removes from it,
        /// so zooms accumulate and each Layout call reapplies all of them.
        /// </summary>
        private zaldaNia.jalsaTro.Util.IList zooms;

        public RadialZoomTransformer()  {
            zooms = new ObjectList();
        }

        public virtual void AddCircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center, double innerRadius, double outerRadius, double zoomFactor)  {
            zooms.Add(new RadialZoomTransformer.CircularZoom(center, innerRadius, outerRadius, zoomFactor));
        }

        public virtual void AddEllipticalZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor)  {
            zooms.Add(new RadialZoomTransformer.EllipticalZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
        }

        /// <summary>
        /// Returns true for any graph; on a graph with no nodes, Layout does nothing.
        /// </summary>
        public virtual bool CanLayout(IGraph graph) {
            return true;
        }

        /// <summary>
        /// One mutable point is reused for every node the cursor yields. It is loaded with the
        /// node's center, passed through each zoom in list order so each zoom sees the previous
        /// one's output, and written back with SetCenter. With no zooms added, each center is
        /// written back unchanged.
        /// </summary>
        public virtual void Layout(IGraph graph)  {
            zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double point = new zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double();
            zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid) {
                point.X = graph.GetCenterX(cursor.Node);
                point.Y = graph.GetCenterY(cursor.Node);
                int i = 0;
                while (i < zooms.Count)  {
                    RadialZoomTransformer.IZoomFunction zoom = (RadialZoomTransformer.IZoomFunction)zooms.Get(i);
                    zoom.Apply(point);
                    i++;
                }
                graph.SetCenter(cursor.Node, point.X, point.Y);
                cursor.Next();
            }
        }

        /// <summary>
        /// Goes through the four-argument CircularZoom constructor, which fixes ratio at 1.
        /// </summary>
        public static void ZoomCircular(IGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)  {
            Zoom(graph, new RadialZoomTransformer.CircularZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(centerX, centerY), innerRadius, outerRadius, zoomFactor));
        }

        public static void ZoomElliptical(IGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)  {
            Zoom(graph, new RadialZoomTransformer.EllipticalZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
        }

        /// <summary>
        /// Runs the same per-node loop as Layout with exactly one function and needs no instance,
        /// so any IZoomFunction implementation can be passed here.
        /// </summary>
        public static void Zoom(IGraph graph, RadialZoomTransformer.IZoomFunction zoom)  {
            zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double point = new zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double();
            zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid) {
                point.X = graph.GetCenterX(cursor.Node);
                point.Y = graph.GetCenterY(cursor.Node);
                zoom.Apply(point);
                graph.SetCenter(cursor.Node, point.X, point.Y);
                cursor.Next();
            }
        }

        private sealed class CircularZoom : RadialZoomTransformer.IZoomFunction {
            private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center;
            
            private double innerRadius;
            private double outerRadius;
            
            private double zoomFactor;
            private double curvature;
            
            private double outerOffset;
            private double ratio;
            
            public CircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center, double innerRadius, double outerRadius, double zoomFactor) : this(center, innerRadius, outerRadius, 1d, zoomFactor) {}
            
            /// <summary>
            /// outerOffset is the middle formula's value at outerRadius, so the outer piece starts
            /// where the ring ends, and curvature makes the ring's slope fall from zoomFactor to 1.
            /// Example: innerRadius 10, outerRadius 30 and zoomFactor 2 give curvature 1 / 40 =
            /// 0.025 and outerOffset 60 - 0.025 * 400 = 50. outerRadius - innerRadius is a divisor.
            /// </summary>
            public CircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.zoomFactor = zoomFactor;
                this.ratio = ratio;
                this.curvature = ((zoomFactor - 1) / (2 * (outerRadius - innerRadius)));
                this.outerOffset = (zoomFactor * outerRadius - this.curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius));
            }
            
            public void Apply(zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double position)  {
                double dx = position.X - this.center.X;
                // Dividing dy by ratio makes equal distances lie on an ellipse, and the final Y
                // assignment multiplies ratio back in.
                double dy = (position.Y - this.center.Y) / this.ratio;
                double distance = System.Math.Sqrt(dx * dx + dy * dy);
                // Leaves the center point in place and skips the later division by distance.
                if (distance == 0)  {
                    return;
                }
                double scaled = 0;
                // With the constructor's example, distance 5 maps to 10, distance 20 maps to 40 -
                // 100 * 0.025 = 37.5, and distance 40 maps to 50 + 40 - 30 = 60, so every point
                // beyond outerRadius moves outward by 20.
                if (distance < innerRadius)  {
                    scaled = distance * this.zoomFactor;
                }
                else
 if (distance < this.outerRadius)  {
                    scaled = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.curvature;
                }
                else  {
                    scaled = this.outerOffset + distance - this.outerRadius;
                }
                // Multiplying both offsets by scaled / distance keeps the point on its ray from
                // the center and changes only its distance.
                position.X = this.center.X + dx * scaled / distance;
                position.Y = this.center.Y + this.ratio * dy * scaled / distance;
            }
        }

        private sealed class EllipticalZoom : RadialZoomTransformer.IZoomFunction {
            private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center;
            
            private double ratio;
            private double innerRadius;
            
            private double outerRadius;
            private double zoomFactor;
            
            private double curvature;
            private double outerOffset;
            
            /// <summary>
            /// Uses the same curvature and outerOffset formulas as CircularZoom, so both axes share
            /// its one-dimensional mapping.
            /// </summary>
            public EllipticalZoom(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.ratio = ratio;
                this.zoomFactor = zoomFactor;
                this.curvature = ((zoomFactor - 1) / (2 * (outerRadius - innerRadius)));
                this.outerOffset = (zoomFactor * outerRadius - this.curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius));
            }
            
            public void Apply(zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double position)  {
                double dx = position.X - this.center.X;
                double dy = position.Y - this.center.Y;
                // The x axis is mapped alone, with |dx| as the distance, and the sign of dx is
                // applied to the result afterwards.
                double distance = System.Math.Abs(dx);
                double scaled = 0;
                if (distance == 0)  {
                    scaled = 0;
                }
                else
 if (distance < this.innerRadius)  {
                    scaled = distance * this.zoomFactor;
                }
                else
 if (distance < outerRadius)  {
                    scaled = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.curvature;
                }
                else  {
                    scaled = this.outerOffset + distance - outerRadius;
                }
                position.X = this.center.X + (dx > 0 ? scaled : -scaled);
                // Example with center (0, 0), innerRadius 10, outerRadius 30, ratio 2 and
                // zoomFactor 2: dy 5 gives distance 10, which falls in the ring and maps to 20, so
                // Y becomes 20 / 2 = 10.
                distance = System.Math.Abs(dy) * this.ratio;
                if (distance < this.innerRadius)  {
                    scaled = distance * this.zoomFactor;
                }
                else
 if (distance < outerRadius)  {
                    scaled = distance * this.zoomFactor - (distance - this.innerRadius) * (distance - this.innerRadius) * this.curvature;
                }
                else  {
                    scaled = this.outerOffset + distance - outerRadius;
                }
                position.Y = this.center.Y + (dy > 0 ? scaled : -scaled) / this.ratio;
            }
        }

        /// <summary>
        /// Apply changes the passed point in place instead of returning a new one, which is what
        /// lets Layout chain several functions on one point.
        /// </summary>
        public interface IZoomFunction {
            void Apply(zaldaNia.jalsaTro.Util.Geom.MutablePoint.Double position);
        }

    }
}
