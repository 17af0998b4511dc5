namespace zaldaNia.jalsaTro.Layout.Transformer
{
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    /// <summary>
    /// Applies geometric transformations to the layout of graph elements.
    /// </summary>
    /// <remarks>
    /// Use method <see cref="FisheyeTransformer.Zoom"/> to apply a non-linear zoom function to the result of the
    /// layout.
    /// </remarks>
    public class FisheyeTransformer : ILayoutAlgorithm
    {
        /// <summary>
        /// The lenses applied by this instance.
        /// </summary>
        private zaldaNia.jalsaTro.Util.IList zooms;
        /// <summary>
        /// Constructs a new <see cref="FisheyeTransformer"/> instance.
        /// </summary>
        public FisheyeTransformer()
        {
            // Lenses are kept in insertion order, because DoLayout applies them in sequence.
            zooms = new ArrayList();
        }
        /// <summary>
        /// Adds a circular lens to this instance. Node positions with a distance smaller than
        /// <c>innerRadius</c> from the center are scaled by <c>zoomFactor</c>. Node positions with a distance
        /// larger than <c>outerRadius</c> are shifted outward by a constant amount. A quadratic function is used
        /// to interpolate in between.
        /// </summary>
        /// <param name="center">The focus point of this zoom function.</param>
        /// <param name="innerRadius">The radius of the inner circle.</param>
        /// <param name="outerRadius">The radius of the outer circle.</param>
        /// <param name="zoomFactor">The zoom factor for node positions inside the inner circle.</param>
        public virtual void AddCircularLens(PointD center, double innerRadius, double outerRadius, double zoomFactor)
        {
            // Nothing is validated here; see the CircularLens constructor for the radius rule.
            zooms.Add(new CircularLens(center, innerRadius, outerRadius, zoomFactor));
        }
        /// <summary>
        /// Adds a rectangular lens to this instance. The horizontal and the vertical distance from the center
        /// are mapped separately: distances smaller than <c>innerRadius</c> are scaled by <c>zoomFactor</c>,
        /// distances larger than <c>outerRadius</c> are shifted outward by a constant amount, and a quadratic
        /// function is used to interpolate in between.
        /// </summary>
        /// <param name="center">The focus point of this zoom function.</param>
        /// <param name="innerRadius">The inner distance of the lens.</param>
        /// <param name="outerRadius">The outer distance of the lens.</param>
        /// <param name="ratio">The factor applied to vertical distances before they are mapped.</param>
        /// <param name="zoomFactor">The zoom factor for distances smaller than <c>innerRadius</c>.</param>
        public virtual void AddRectangularLens(PointD center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
        {
            zooms.Add(new RectangularLens(center, innerRadius, outerRadius, ratio, zoomFactor));
        }
        /// <summary>
        /// Returns <c>true</c>; every graph can be transformed.
        /// </summary>
        public virtual bool CanLayout(LayoutGraph graph)
        {
            // The transformation only moves node coordinates, so no graph structure can rule it
            // out.
            return true;
        }
        /// <summary>
        /// Applies all lenses of this instance, in the order they were added, to the node positions of the graph.
        /// </summary>
        public virtual void DoLayout(LayoutGraph graph)
        {
            // One position object is reused for every node, since each lens overwrites it in place
            // and setCoords receives plain values.
            zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double position = new zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double();
            INodeCursor nodeCursor = graph.GetNodeCursor();
            // Standard cursor walk: read Node while Ok holds, then advance with Next.
            for (; nodeCursor.Ok; nodeCursor.Next())
            {
                position.X = graph.getX(nodeCursor.Node);
                position.Y = graph.getY(nodeCursor.Node);
                // Lenses are chained: each one maps the output of the previous lens, so the order
                // of adding changes the result. With no lenses, every node is written back
                // unchanged.
                for (int j = 0; j < zooms.Count; j++)
                {
                    IZoomLens m = (IZoomLens)zooms.Get(j);
                    m.Apply(position);
                }
                // The node's center is read and written through the same coordinate pair, so only
                // the position moves and the node size stays as it was.
                graph.setCoords(nodeCursor.Node, position.X, position.Y);
            }
        }
        /// <summary>
        /// Moves the nodes of the graph with a circular lens around the given center.
        /// </summary>
        /// <param name="graph">The graph which positions should be transformed by a zoom function.</param>
        /// <param name="centerX">The x-coordinate of the center for the zoom function.</param>
        /// <param name="centerY">The y-coordinate of the center for the zoom function.</param>
        /// <param name="innerRadius">The radius of the inner circle.</param>
        /// <param name="outerRadius">The radius of the outer circle.</param>
        /// <param name="zoomFactor">The zoom factor for node positions inside the inner circle.</param>
        public static void ZoomWithCircularLens(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
        {
            // Applies a single lens once, without adding it to any instance.
            Zoom(graph, new CircularLens(new PointD(centerX, centerY), innerRadius, outerRadius, zoomFactor));
        }
        /// <summary>
        /// Moves the nodes of the graph with a rectangular lens around the given center.
        /// </summary>
        /// <param name="graph">The graph which positions should be transformed by a zoom function.</param>
        /// <param name="centerX">The x-coordinate of the center for the zoom function.</param>
        /// <param name="centerY">The y-coordinate of the center for the zoom function.</param>
        /// <param name="innerRadius">The inner distance of the lens.</param>
        /// <param name="outerRadius">The outer distance of the lens.</param>
        /// <param name="ratio">The factor applied to vertical distances before they are mapped.</param>
        /// <param name="zoomFactor">The zoom factor for distances smaller than <c>innerRadius</c>.</param>
        public static void ZoomWithRectangularLens(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
        {
            Zoom(graph, new RectangularLens(new PointD(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
        }
        /// <summary>
        /// Executes the zooming of the nodes of the specified graph. A <see cref="IZoomLens"/> instance defines the
        /// actual transformation.
        /// </summary>
        /// <param name="graph">The graph which positions should be transformed by a zoom function.</param>
        /// <param name="zoom">The zoom function to apply to the nodes of the graph.</param>
        public static void Zoom(LayoutGraph graph, IZoomLens zoom)
        {
            // Same loop as DoLayout, but with exactly one lens.
            zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double position = new zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double();
            INodeCursor nodeCursor = graph.GetNodeCursor();
            for (; nodeCursor.Ok; nodeCursor.Next())
            {
                position.X = graph.getX(nodeCursor.Node);
                position.Y = graph.getY(nodeCursor.Node);
                zoom.Apply(position);
                graph.setCoords(nodeCursor.Node, position.X, position.Y);
            }
        }
        /// <summary>
        /// A simple class implementing a circle-like zooming function. 
        /// </summary>
        private sealed class CircularLens : IZoomLens
        {
            /// <summary>
            /// Immutable after construction; coefficient and outerOffset are derived once from the
            /// radii and the zoom factor.
            /// </summary>
            private PointD center;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            private double coefficient;
            private double outerOffset;
            private double ratio;
            /// <summary>
            /// Creates a zoom instance with default ellipse ratio parameter of 1 (i.e. a circle).
            /// </summary>
            /// <param name="center">The center of the zoom function.</param>
            /// <param name="innerRadius">The inner radius of the zoomed area.</param>
            /// <param name="outerRadius">The outer radius of the zooming area.</param>
            /// <param name="zoomFactor">The zoom factor inside the inner radius.</param>
            public CircularLens(PointD center, double innerRadius, double outerRadius, double zoomFactor) : this(center, innerRadius, outerRadius, 1.0, zoomFactor)
            {
            }
            /// <summary>
            /// Creates a zoom instance.
            /// </summary>
            /// <param name="center">The center of the zoom function.</param>
            /// <param name="innerRadius">The inner radius of the zoomed area.</param>
            /// <param name="outerRadius">The outer radius of the zooming area.</param>
            /// <param name="zoomFactor">The zoom factor inside the inner radius.</param>
            /// <param name="ratio">The ratio height/width of the zooming values.</param>
            public CircularLens(PointD center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
            {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.zoomFactor = zoomFactor;
                this.ratio = ratio;
                // Chosen so the slope of the middle piece, zoomFactor - 2(r -
                // innerRadius)coefficient, falls from zoomFactor at innerRadius to exactly 1 at
                // outerRadius, which matches the slope-1 outer piece. outerRadius must differ from
                // innerRadius, or this divides by zero. Example: inner 10, outer 30, zoom 2 gives
                // 1/40 = 0.025.
                this.coefficient = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
                // The value of the middle piece at outerRadius, so the mapping is continuous
                // there. Example: 2*30 - 0.025*20*20 = 50.
                this.outerOffset = zoomFactor * outerRadius - this.coefficient * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            public void Apply(zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double position)
            {
                double dx = position.X - center.X;
                // Vertical distances are divided by ratio, so the circle becomes an ellipse; they
                // are multiplied back when the position is written.
                double dy = (position.Y - center.Y) / ratio;
                //map radius
                double r = System.Math.Sqrt(dx * dx + dy * dy);
                // The center maps to itself; returning here also avoids dividing by r = 0 below.
                if (r == 0.0)
                    return;
                double scale;
                if (r < innerRadius)
                {
                    // Linear zoom inside the inner circle. Example: r = 5 with zoom 2 gives 10.
                    scale = r * zoomFactor;
                }
                else
                {
                    if (r < outerRadius)
                    {
                        // Quadratic blend, continuous at innerRadius. Example with inner 10, outer
                        // 30, zoom 2: r = 20 gives 40 - 100*0.025 = 37.5.
                        scale = r * zoomFactor - (r - innerRadius) * (r - innerRadius) * coefficient;
                    }
                    else
                    {
                        // Beyond the lens, points shift by a constant amount (outerOffset -
                        // outerRadius), so distances between outer points are kept. Example: r =
                        // 40 gives 50 + 10 = 60.
                        scale = outerOffset + r - outerRadius;
                    }
                }
                //Set new coordinates
                position.X = center.X + dx * scale / r;
                position.Y = center.Y + ratio * dy * scale / r;
            }
        }
        /// <summary>
        /// A simple class implementing a rectangular zooming function that maps both axes separately. 
        /// </summary>
        private sealed class RectangularLens : IZoomLens
        {
            /// <summary>
            /// Immutable after construction; uses the same piecewise mapping as CircularLens,
            /// applied to each axis on its own.
            /// </summary>
            private PointD center;
            private double ratio;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            private double coefficient;
            private double outerOffset;
            /// <summary>
            /// Creates a zoom instance.
            /// </summary>
            /// <param name="center">The center of the zoom function.</param>
            /// <param name="innerRadius">The inner distance of the zoomed area.</param>
            /// <param name="outerRadius">The outer distance of the zooming area.</param>
            /// <param name="ratio">The factor applied to vertical distances.</param>
            /// <param name="zoomFactor">The zoom factor inside the inner distance.</param>
            public RectangularLens(PointD center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
            {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.ratio = ratio;
                this.zoomFactor = zoomFactor;
                // Same derivation as in CircularLens: the slope is 1 at outerRadius, and
                // outerRadius must differ from innerRadius.
                this.coefficient = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
                outerOffset = zoomFactor * outerRadius - this.coefficient * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            public void Apply(zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double position)
            {
                double dx = position.X - center.X;
                double dy = position.Y - center.Y;
                // The horizontal distance is mapped on its own, so lens regions are bands and
                // boxes rather than circles.
                double r = System.Math.Abs(dx);
                if (r < innerRadius)
                {
                    r = r * zoomFactor;
                }
                else
                {
                    if (r < outerRadius)
                    {
                        r = r * zoomFactor - (r - innerRadius) * (r - innerRadius) * coefficient;
                    }
                    else
                    {
                        r = outerOffset + r - outerRadius;
                    }
                }
                // The sign of dx is restored after mapping the magnitude. When dx is 0, the minus
                // branch is taken.
                position.X = center.X + (dx > 0 ? r : -r);
                // Vertical distance is scaled by ratio before mapping, and the result is divided
                // back.
                r = System.Math.Abs(dy) * ratio;
                if (r < innerRadius)
                {
                    r = r * zoomFactor;
                }
                else
                {
                    if (r < outerRadius)
                    {
                        r = r * zoomFactor - (r - innerRadius) * (r - innerRadius) * coefficient;
                    }
                    else
                    {
                        r = outerOffset + r - outerRadius;
                    }
                }
                // Same sign restoration for the vertical axis.
                position.Y = center.Y + (dy > 0 ? r : -r) / ratio;
            }
        }
        /// <summary>
        /// Interface that defines the zooming function.
        /// </summary>
        public interface IZoomLens
        {
            /// <summary>
            /// Maps the given position in place.
            /// </summary>
            /// <param name="position">The position that should be mapped.</param>
            void Apply(zaldaNia.jalsaTro.Util.Geom.GeomTypes.Double position);
        }
    }
}
