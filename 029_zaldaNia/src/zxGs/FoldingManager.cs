/*
 * Inserts bridge shapes into the straight segments of a path wherever they cross obstacle geometry
 * gathered for the current rendering pass. When attached to a canvas, each prepared render context
 * at or above the zoom threshold is wrapped in a context that carries a fresh per-pass store.
 * Registered obstacle providers then fill that store with line, quadratic and cubic segments near
 * the viewport, and callers may add more through the AddToHighway overloads. GetHighlightPath
 * later copies a path, intersects each straight segment with the stored obstacles, merges nearby
 * crossings into gaps and draws each gap in the configured style or through a callback. A running
 * hash over the settings and every stored coordinate lets callers detect when the bridged result
 * may differ.
 */
namespace zxGs
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using zaldaNia.Controls;
    using zaldaNia.Geometry;

    /// <summary>
    /// Adds bridges to paths where they cross the obstacle segments collected for the current rendering pass.
    /// </summary>
    public class FoldingManager
    {
        /// <summary>
        /// Canvas whose render-context preparation is hooked; null while detached.
        /// </summary>
        [CanBeNull]
        private CanvasControl myCanvas;
        /// <summary>
        /// Supplies width, height, style and orientation when gaps are drawn; the default one reads
        /// this manager's own properties at each call.
        /// </summary>
        [NotNull]
        private IBridgeCallback defaultCallback;
        /// <summary>
        /// Decides which segment directions are stored as obstacles and which path segments receive
        /// bridges; the obstacle side is filtered in AddToHighway and the path side in AddBridges.
        /// </summary>
        private BridgeCrossingPolicy crossingPolicy;
        /// <summary>
        /// When false, AddPathSegments skips curve segments in provider geometry; the public curve
        /// overloads of AddToHighway store curves regardless.
        /// </summary>
        private bool considerCurves;
        /// <summary>
        /// Queried in registration order at each decoration pass; a provider registered twice is
        /// queried twice and stores its segments twice.
        /// </summary>
        private readonly List<IObstacleProvider> providers = new List<IObstacleProvider>();
        /// <summary>
        /// Zoom below this value leaves the render context unwrapped, so no obstacles are collected
        /// and GetHighlightPath returns paths unchanged.
        /// </summary>
        private double zoomThreshold = 0.3;
        private BridgeCrossingStyle crossingStyle = BridgeCrossingStyle.Arc;
        private double bridgeWidth = 10d;
        private double bridgeHeight = 5d;
        private BridgeOrientationStyle orientationStyle = BridgeOrientationStyle.Positive;
        /// <summary>
        /// The default equals 2 + bridgeWidth / 2 for the default width of 10, the same value the
        /// BridgeWidth setter would produce.
        /// </summary>
        private double clipMargin = 7d;

        public FoldingManager()
        {
            // The callback holds this manager and reads its properties lazily, so later property
            // changes apply without replacing the callback.
            defaultCallback = new ManagerBridgeCallback(this);
        }

        [NotNull]
        public IBridgeCallback DefaultBridgeCallback
        {
            get => defaultCallback;
            set => defaultCallback = value;
        }

        public bool ConsiderCurves
        {
            get => considerCurves;
            set => considerCurves = value;
        }

        public double ZoomThreshold
        {
            get => zoomThreshold;
            set => zoomThreshold = value;
        }

        public BridgeCrossingPolicy CrossingPolicy
        {
            get => crossingPolicy;
            set => crossingPolicy = value;
        }

        /// <summary>
        /// Switching canvases detaches the handler from the previous canvas before attaching it to
        /// the new one; assigning the current canvas again does nothing.
        /// </summary>
        [CanBeNull]
        public CanvasControl ForEditing
        {
            get => myCanvas;
            set
            {
                if (myCanvas == value)
                    return;
                if (myCanvas != null)
                {
                    RemoveOldCanvasListeners(myCanvas);
                }
                myCanvas = value;
                if (myCanvas != null)
                {
                    AddNewCanvasListeners(myCanvas);
                }
            }
        }

        public BridgeCrossingStyle CrossingStyle
        {
            get => crossingStyle;
            set => crossingStyle = value;
        }

        public double BridgeWidth
        {
            get => bridgeWidth;
            set
            {
                bridgeWidth = value;
                // Keeps the clip margin wide enough for half a gap plus 2 units: width 10 gives 7,
                // width 30 gives 17, and a negative width gives 2. Setting ClipMargin afterwards
                // overrides this until the width is set again.
                clipMargin = 2d + Math.Max(0d, value / 2d);
            }
        }

        /// <summary>
        /// Padding added around the viewport when deciding which obstacles and path segments are
        /// near enough to matter.
        /// </summary>
        public double ClipMargin
        {
            get => clipMargin;
            set => clipMargin = value;
        }

        public double BridgeHeight
        {
            get => bridgeHeight;
            set => bridgeHeight = value;
        }

        public BridgeOrientationStyle OrientationStyle
        {
            get => orientationStyle;
            set => orientationStyle = value;
        }

        /// <summary>
        /// Goes through the ForEditing setter so the render-context handler is removed from the
        /// canvas.
        /// </summary>
        public virtual void ReleaseDesigner()
        {
            ForEditing = null;
        }

        public virtual void Register([NotNull] IObstacleProvider provider)
        {
            providers.Add(provider);
        }

        public virtual void UnRegister([NotNull] IObstacleProvider provider)
        {
            // List.Remove drops only the first matching entry, so a provider registered twice
            // stays registered once.
            providers.Remove(provider);
        }

        /// <summary>
        /// Returns a copy of the path with bridges in its straight segments. The same path instance
        /// comes back when the context was not decorated, holds no obstacles, or has an empty
        /// viewport. Curve segments are copied unchanged. Only LineTo segments and the closing
        /// segment of each subpath are checked, and only when they intersect the viewport padded by
        /// the clip margin. A null callback falls back to the default one.
        /// </summary>
        [NotNull]
        public virtual GeneralPath GetHighlightPath([NotNull] RenderContext context, [NotNull] GeneralPath path, [CanBeNull] IBridgeCallback callback = null)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return path;
            }
            // The counts measure stored doubles, not segments, so zero in all three means no
            // obstacle was recorded in this pass.
            if (renderContext.lineCount == 0 && renderContext.cubicCount == 0 && renderContext.quadCount == 0)
            {
                return path;
            }
            if (callback == null)
            {
                callback = defaultCallback;
            }

            RectD contextBounds = context.Viewport;
            if (contextBounds.IsEmpty())
            {
                return path;
            }
            // Example: a viewport at (0,0) of size 100×50 with margin 7 becomes x=-7, y=-7, width
            // 114, height 64.
            double padding = clipMargin;
            double x = contextBounds.X - padding;
            double y = contextBounds.Y - padding;
            double width = contextBounds.Width + padding + padding;
            double height = contextBounds.Height + padding + padding;

            GeneralPath result = new GeneralPath(path.Count);
            GeneralPath.PathIterator iterator = path.GetIterator();
            double[] coordinates = new double[6];
            // Crossing buffer with 16 slots, allocated on the first segment that needs it and
            // passed to each AddBridges call. AddBridges grows a private copy when more crossings
            // appear, so this shared buffer stays at 16.
            double[] positions = null;

            // Tracks the pen position and the start of the current subpath, because path elements
            // carry only their end and control points.
            double currentX = 0;
            double currentY = 0;
            double startX = 0;
            double startY = 0;
            while (iterator.MoveNext())
            {
                // The coordinate array is reused for every element; MoveTo and LineTo fill 2
                // entries, QuadTo 4 and CubicTo 6.
                PathType type = iterator.GetCurrent(coordinates);
                switch (type)
                {
                    case PathType.CubicTo:
                        currentX = coordinates[4];
                        currentY = coordinates[5];
                        result.CubicTo(coordinates[0], coordinates[1], coordinates[2], coordinates[3], currentX, currentY);
                        break;
                    case PathType.QuadTo:
                        currentX = coordinates[2];
                        currentY = coordinates[3];
                        result.QuadTo(coordinates[0], coordinates[1], currentX, currentY);
                        break;
                    case PathType.MoveTo:
                        currentX = startX = coordinates[0];
                        currentY = startY = coordinates[1];
                        result.MoveTo(currentX, currentY);
                        break;
                    case PathType.LineTo:
                        double nextX = coordinates[0];
                        double nextY = coordinates[1];
                        // Segments that miss the padded viewport are copied as plain lines without
                        // looking at obstacles.
                        if (GeometryUtilities.IntersectsLine(x, y, width, height, currentX, currentY, nextX, nextY))
                        {
                            if (positions == null)
                            {
                                positions = new double[16];
                            }
                            // AddBridges appends a line to each gap start and the gap shape ending
                            // at the gap end, all before the segment's own end point; the LineTo
                            // below then completes the segment.
                            AddBridges(result, currentX, currentY, nextX, nextY, callback, context, renderContext, positions);
                        }
                        currentX = nextX;
                        currentY = nextY;
                        result.LineTo(currentX, currentY);
                        break;
                    // Closing is treated as a straight segment back to the subpath start so it can
                    // get bridges too. The explicit LineTo to the start before Close makes the
                    // bridge shapes connect to the right end point.
                    case PathType.Close:
                        if (GeometryUtilities.IntersectsLine(x, y, width, height, currentX, currentY, startX, startY))
                        {
                            if (positions == null)
                            {
                                positions = new double[16];
                            }
                            AddBridges(result, currentX, currentY, startX, startY, callback, context, renderContext, positions);
                        }
                        currentX = startX;
                        currentY = startY;
                        result.LineTo(currentX, currentY);
                        result.Close();
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected path type: " + type);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs once per prepared context: clears the line count, seeds the hash from the crossing
        /// and shape settings, and lets every provider add obstacles. Only lineCount is reset here;
        /// the store comes from a newly built LineHighlightContext, so its curve counts already
        /// start at zero.
        /// </summary>
        protected virtual void DecorateContext([NotNull] RenderContext context)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return;
            }

            renderContext.lineCount = 0;
            // Seeds the hash from policy, style, orientation and the exact bits of width and
            // height, each step multiplied by 397 and XOR-ed. Changing any of these settings
            // changes the hash even when the obstacles are identical.
            long hash = ~(long) crossingPolicy;
            hash = 397L*hash ^ (int) crossingStyle;
            hash = 397L*hash ^ (int) orientationStyle;
            hash = 397L*hash ^ BitConverter.DoubleToInt64Bits(bridgeWidth);
            hash = 397L*hash ^ BitConverter.DoubleToInt64Bits(bridgeHeight);
            renderContext.hash = hash;

            // Providers and the segment adders see the viewport enlarged by the clip margin
            // through the child context. The private AddToHighway enlarges that viewport once
            // more, so during decoration lines are accepted within twice the margin.
            RectD padding = context.Viewport.GetEnlarged(clipMargin);

            // The child context forwards every member except Viewport, including Lookup, to the
            // decorated context.
            var childContext = new MyRenderContext(context, padding);

            foreach (var provider in providers)
            {
                var geometry = provider.GetObstacles(childContext);
                // Null or empty obstacle geometry from a provider is skipped.
                if (geometry != null && !geometry.IsEmpty())
                {
                    AddPathSegments(childContext, geometry, renderContext);
                }
            }
        }

        /// <summary>
        /// Lets callers add extra obstacles to the current pass. Without a decision store in the
        /// context, because zoom is below the threshold or the context was never decorated, the
        /// call does nothing.
        /// </summary>
        public virtual void AddToHighway([NotNull] RenderContext context, [NotNull] GeneralPath path)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return;
            }
            AddPathSegments(context, path, renderContext);
        }

        /// <summary>
        /// Adds a single straight obstacle, subject to the same viewport and policy filters as
        /// provider segments.
        /// </summary>
        public virtual void AddToHighway([NotNull] RenderContext context, PointD point1, PointD point2)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return;
            }

            AddToHighway(context, point1.X, point1.Y, point2.X, point2.Y, renderContext);
        }

        /// <summary>
        /// Adds a quadratic obstacle given as start, control and end point; it is stored regardless
        /// of ConsiderCurves.
        /// </summary>
        public virtual void AddToHighway([NotNull] RenderContext context, PointD point1, PointD point2, PointD point3)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return;
            }

            AddToQuadratic(context, point1.X, point1.Y, point2.X, point2.Y, point3.X, point3.Y, renderContext);
        }

        /// <summary>
        /// Adds a cubic obstacle given as start, two control points and end; it is stored
        /// regardless of ConsiderCurves.
        /// </summary>
        public virtual void AddToHighway([NotNull] RenderContext context, PointD point1, PointD point2, PointD point3, PointD point4)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            if (renderContext == null)
            {
                return;
            }

            AddToCubic(context, point1.X, point1.Y, point2.X, point2.Y, point3.X, point3.Y, point4.X, point4.Y, renderContext);
        }

        /// <summary>
        /// Splits a path into obstacle segments, tracking the pen and subpath start the same way
        /// GetHighlightPath does. MoveTo stores nothing, closing stores the segment back to the
        /// start, and curves are stored only when ConsiderCurves is set.
        /// </summary>
        private void AddPathSegments(RenderContext context, GeneralPath path, DecisionRenderContext renderContext)
        {
            GeneralPath.PathIterator iterator = path.GetIterator();
            double[] coordinates = new double[6];

            double currentX = 0;
            double currentY = 0;
            double startX = 0;
            double startY = 0;
            while (iterator.MoveNext())
            {
                PathType type = iterator.GetCurrent(coordinates);
                switch (type)
                {
                    case PathType.MoveTo:
                        currentX = startX = coordinates[0];
                        currentY = startY = coordinates[1];
                        break;
                    case PathType.LineTo:
                        double nextX = coordinates[0];
                        double nextY = coordinates[1];
                        AddToHighway(context, currentX, currentY, nextX, nextY, renderContext);
                        currentX = nextX;
                        currentY = nextY;
                        break;
                    case PathType.Close:
                        AddToHighway(context, currentX, currentY, startX, startY, renderContext);
                        currentX = startX;
                        currentY = startY;
                        break;
                    case PathType.CubicTo:
                        if (considerCurves)
                        {
                            AddToCubic(context, currentX, currentY, coordinates[0], coordinates[1], coordinates[2], coordinates[3], coordinates[4], coordinates[5], renderContext);
                        }
                        currentX = coordinates[4];
                        currentY = coordinates[5];
                        break;
                    case PathType.QuadTo:
                        if (considerCurves)
                        {
                            AddToQuadratic(context, currentX, currentY, coordinates[0], coordinates[1], coordinates[2], coordinates[3], renderContext);
                        }
                        currentX = coordinates[2];
                        currentY = coordinates[3];
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected path type: " + type);
                }
            }
        }

        /// <summary>
        /// Stores a quadratic obstacle that lies within 5 units of the viewport as a 10-double
        /// record: the bounding box of its three points, then the points themselves. The control
        /// points' box contains the curve, so AddBridges can reject distant path segments without
        /// evaluating the curve.
        /// </summary>
        private void AddToQuadratic(RenderContext context, double x1, double y1, double x2, double y2, double x3, double y3, DecisionRenderContext renderContext)
        {
            GeneralPath quadratic = new GeneralPath(8);
            quadratic.MoveTo(x1, y1);
            quadratic.QuadTo(x2, y2, x3, y3);
            if (quadratic.Intersects(context.Viewport, 5d))
            {
                double[] coordinates = renderContext.quads;
                int count = renderContext.quadCount;
                long hashValue = renderContext.hash;
                // Grows when 10 or fewer slots remain, to at least double the length: from 128
                // doubles with 120 used, the store becomes 256.
                if (coordinates.Length <= count + 10)
                {
                    double[] grown = new double[Math.Max(count + 10, coordinates.Length * 2)];
                    Array.Copy(coordinates, 0, grown, 0, count);
                    coordinates = grown;
                }

                double minX = Math.Min(x1, Math.Min(x2, x3));
                double maxX = Math.Max(x1, Math.Max(x2, x3));
                double minY = Math.Min(y1, Math.Min(y2, y3));
                double maxY = Math.Max(y1, Math.Max(y2, y3));
                // Bounding box first, then the curve coordinates
                coordinates[count++] = minX;
                coordinates[count++] = minY;
                coordinates[count++] = maxX;
                coordinates[count++] = maxY;
                coordinates[count++] = x1;
                coordinates[count++] = y1;
                coordinates[count++] = x2;
                coordinates[count++] = y2;
                coordinates[count++] = x3;
                coordinates[count++] = y3;
                // Each stored coordinate is folded into the hash, so the hash depends on the
                // obstacles and on the order in which they were added.
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x1);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y1);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x2);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y2);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x3);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y3);
                renderContext.quadCount = count;
                renderContext.quads = coordinates;
                renderContext.hash = hashValue;
            }
        }

        /// <summary>
        /// Works like AddToQuadratic, but with four points and a 12-double record whose box covers
        /// all four points.
        /// </summary>
        private void AddToCubic(RenderContext context, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, DecisionRenderContext renderContext)
        {
            GeneralPath cubic = new GeneralPath(8);
            cubic.MoveTo(x1, y1);
            cubic.CubicTo(x2, y2, x3, y3, x4, y4);
            if (cubic.Intersects(context.Viewport, 5d))
            {
                double[] coordinates = renderContext.cubics;
                int count = renderContext.cubicCount;
                long hashValue = renderContext.hash;
                // Grows when 12 or fewer slots remain, to at least double the length.
                if (coordinates.Length <= count + 12)
                {
                    double[] grown = new double[Math.Max(count + 12, coordinates.Length * 2)];
                    Array.Copy(coordinates, 0, grown, 0, count);
                    coordinates = grown;
                }

                double minX = Math.Min(Math.Min(x1, x3), Math.Min(x2, x4));
                double maxX = Math.Max(Math.Max(x1, x3), Math.Max(x2, x4));
                double minY = Math.Min(Math.Min(y1, y3), Math.Min(y2, y4));
                double maxY = Math.Max(Math.Max(y1, y3), Math.Max(y2, y4));
                // Bounding box first, then the curve coordinates
                coordinates[count++] = minX;
                coordinates[count++] = minY;
                coordinates[count++] = maxX;
                coordinates[count++] = maxY;
                coordinates[count++] = x1;
                coordinates[count++] = y1;
                coordinates[count++] = x2;
                coordinates[count++] = y2;
                coordinates[count++] = x3;
                coordinates[count++] = y3;
                coordinates[count++] = x4;
                coordinates[count++] = y4;
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x1);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y1);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x2);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y2);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x3);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y3);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(x4);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(y4);
                renderContext.cubicCount = count;
                renderContext.cubics = coordinates;
                renderContext.hash = hashValue;
            }
        }

        /// <summary>
        /// Stores a straight obstacle as 4 doubles when it crosses the viewport enlarged by the
        /// clip margin and the crossing policy lets its direction act as an obstacle. A segment
        /// counts as vertical only when |dy| &gt; |dx|, so a 45-degree segment counts as
        /// horizontal.
        /// </summary>
        private void AddToHighway(RenderContext context, double sourceX, double sourceY, double targetX, double targetY, DecisionRenderContext renderContext)
        {
            RectD bounds = context.Viewport.GetEnlarged(clipMargin);
            if (!bounds.IntersectsLine(new PointD(sourceX, sourceY), new PointD(targetX, targetY)))
            {
                return;
            }

            var dx = targetX - sourceX;
            var dy = targetY - sourceY;
            bool vertical = Math.Abs(dy) > Math.Abs(dx);
            if (vertical)
            {
                // Under VerticalBridgesHorizontal only horizontal obstacles are kept, and under
                // HorizontalBridgesVertical only vertical ones. AddBridges applies the opposite
                // filter to the path segments, so the two sides never overlap.
                if (crossingPolicy == BridgeCrossingPolicy.VerticalBridgesHorizontal)
                {
                    return;
                }
            }
            else if (crossingPolicy == BridgeCrossingPolicy.HorizontalBridgesVertical)
            {
                return;
            }
            // Under MoreVerticalBridgesLessVertical an exactly vertical line never acts as an
            // obstacle, and under MoreHorizontalBridgesLessHorizontal an exactly horizontal one
            // never does; AddBridges drops the opposite exact cases on the path side.
            if (dx == 0)
            {
                if (crossingPolicy == BridgeCrossingPolicy.MoreVerticalBridgesLessVertical)
                {
                    return;
                }
            }
            if (dy == 0)
            {
                if (crossingPolicy == BridgeCrossingPolicy.MoreHorizontalBridgesLessHorizontal)
                {
                    return;
                }
            }

            double[] coordinates = renderContext.lines;
            int count = renderContext.lineCount;
            long hashValue = renderContext.hash;
            // Doubles the store when 4 or fewer slots remain, so the four doubles written below
            // always fit.
            if (coordinates.Length <= count + 4)
            {
                double[] grown = new double[coordinates.Length * 2];
                Array.Copy(coordinates, 0, grown, 0, count);
                coordinates = grown;
            }

            // Endpoints are stored with the smaller x first, so a segment hashes the same in
            // either direction and AddBridges can take the first x as the minimum.
            if (sourceX <= targetX)
            {
                coordinates[count++] = sourceX;
                coordinates[count++] = sourceY;
                coordinates[count++] = targetX;
                coordinates[count++] = targetY;
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(sourceX);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(sourceY);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(targetX);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(targetY);
            }
            else
            {
                coordinates[count++] = targetX;
                coordinates[count++] = targetY;
                coordinates[count++] = sourceX;
                coordinates[count++] = sourceY;
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(targetX);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(targetY);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(sourceX);
                hashValue = hashValue*397 ^ BitConverter.DoubleToInt64Bits(sourceY);
            }

            renderContext.lineCount = count;
            renderContext.lines = coordinates;
            renderContext.hash = hashValue;
        }

        /// <summary>
        /// Returns the hash of the current pass, or the constant 42 when the context carries no
        /// decision store. The hash changes whenever a setting folded in by DecorateContext or any
        /// stored obstacle coordinate changes.
        /// </summary>
        public virtual long GetHighlightHashCode([NotNull] RenderContext context)
        {
            DecisionRenderContext renderContext = context.Lookup(typeof(DecisionRenderContext)) as DecisionRenderContext;
            
            return renderContext == null ? 42 : renderContext.hash;
        }

        /// <summary>
        /// Collects crossing distances along the segment from (x1,y1) to (x2,y2) against every
        /// stored line, quadratic and cubic, then sorts them and hands them to CreateBridges.
        /// Distances within 0.1 of either end are ignored, so no bridge is centred on a segment
        /// joint.
        /// </summary>
        private void AddBridges(GeneralPath path, double x1, double y1, double x2, double y2, IBridgeCallback callback, RenderContext context, DecisionRenderContext renderContext, double[] positions)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            // Mirrors the obstacle filter in AddToHighway; here the policy decides which path
            // segments may receive bridges.
            if (dx == 0 && crossingPolicy == BridgeCrossingPolicy.MoreHorizontalBridgesLessHorizontal)
            {
                return;
            }
            if (dy == 0 && crossingPolicy == BridgeCrossingPolicy.MoreVerticalBridgesLessVertical)
            {
                return;
            }
            bool vertical = Math.Abs(dy) > Math.Abs(dx);
            if (vertical)
            {
                if (crossingPolicy == BridgeCrossingPolicy.HorizontalBridgesVertical)
                {
                    return;
                }
            }
            else if (crossingPolicy == BridgeCrossingPolicy.VerticalBridgesHorizontal)
            {
                return;
            }

            double minX = Math.Min(x2, x1);
            double minY = Math.Min(y2, y1);
            double maxX = Math.Max(x2, x1);
            double maxY = Math.Max(y2, y1);
            double length = Math.Sqrt(dx * dx + dy * dy);
            // The two slope policies compare steepness per obstacle. The slope is |dy/dx| of the
            // path segment, which is infinite for a vertical one.
            bool compareSlopes = crossingPolicy == BridgeCrossingPolicy.MoreHorizontalBridgesLessHorizontal
                                 || crossingPolicy == BridgeCrossingPolicy.MoreVerticalBridgesLessVertical;
            double slope = compareSlopes ? Math.Abs(dy / dx) : 0d;
            // A zero length, or NaN from NaN coordinates, returns here before the divisions below.
            if (!(length > 0d))
            {
                return;
            }

            double unitX = dx / length;
            double unitY = dy / length;
            // Number of crossing distances collected so far in positions.
            int count = 0;

            int lineCount = renderContext.lineCount;
            double[] lines = renderContext.lines;
            int lineIndex = 0;
            while (lineIndex < lineCount)
            {
                double obstacleX1 = lines[lineIndex++];
                double obstacleY1 = lines[lineIndex++];
                double obstacleX2 = lines[lineIndex++];
                double obstacleY2 = lines[lineIndex++];
                // Under MoreHorizontalBridgesLessHorizontal a segment skips obstacles flatter than
                // itself, so flatter lines bridge steeper ones; under
                // MoreVerticalBridgesLessVertical it skips steeper obstacles. Slopes within 5e-05
                // count as equal, and the obstacle slope's sign breaks the tie: positive slopes
                // are skipped under the first policy, zero or negative ones under the second.
                if (compareSlopes)
                {
                    double obstacleSlope = (obstacleY2 - obstacleY1) / (obstacleX2 - obstacleX1);
                    if (Math.Abs(slope - Math.Abs(obstacleSlope)) < 5e-05)
                    {
                        if (obstacleSlope > 0d
                            ? crossingPolicy == BridgeCrossingPolicy.MoreHorizontalBridgesLessHorizontal
                            : crossingPolicy == BridgeCrossingPolicy.MoreVerticalBridgesLessVertical)
                        {
                            continue;
                        }
                    }
                    else if (slope > Math.Abs(obstacleSlope)
                        ? crossingPolicy == BridgeCrossingPolicy.MoreHorizontalBridgesLessHorizontal
                        : crossingPolicy == BridgeCrossingPolicy.MoreVerticalBridgesLessVertical)
                    {
                        continue;
                    }
                }

                // Bounding-box rejection. obstacleX1 is already the smaller x because lines are
                // stored x-sorted, while the y range still needs Min and Max.
                if (!(maxX > obstacleX1) || !(minX < obstacleX2)
                    || !(maxY > Math.Min(obstacleY1, obstacleY2)) || !(minY < Math.Max(obstacleY1, obstacleY2)))
                {
                    continue;
                }

                double obstacleDx = obstacleX2 - obstacleX1;
                double obstacleDy = obstacleY2 - obstacleY1;
                // Cross product of the two direction vectors; it is zero for parallel segments and
                // serves as the denominator of both intersection parameters below.
                double denominator = obstacleDy * dx - obstacleDx * dy;
                // For a small cross product, the squared cosine of the angle between the two
                // directions decides. Above 0.9999, which is within about 0.57 degrees, the lines
                // are treated as parallel and skipped; long segments can fall below 0.5 at wider
                // angles and still be intersected.
                if (Math.Abs(denominator) < 0.5)
                {
                    double projection = obstacleDx * unitX + obstacleDy * unitY;
                    if (Math.Abs(projection * projection / (obstacleDx * obstacleDx + obstacleDy * obstacleDy)) > 0.9999)
                    {
                        continue;
                    }
                }

                // Solves start + t·(dx,dy) = obstacle start + s·(obstacle direction) with cross
                // products, where t is the fraction along the path segment and s the fraction
                // along the obstacle. Example: path (0,0)→(10,0) and obstacle (5,-5)→(5,5) give
                // denominator 100, t = (0·5 − 10·(−5))/100 = 0.5 and s = (10·5 − 0·(−5))/100 =
                // 0.5, so the crossing sits 5 units along the path.
                double segmentRatio = (obstacleDx * (y1 - obstacleY1) - obstacleDy * (x1 - obstacleX1)) / denominator;
                // Touching exactly at an endpoint (0 or 1) does not count, and NaN also fails
                // these tests.
                if (!(segmentRatio > 0d) || !(segmentRatio < 1d))
                {
                    continue;
                }
                double obstacleRatio = (dx * (y1 - obstacleY1) - dy * (x1 - obstacleX1)) / denominator;
                if (!(obstacleRatio > 0d) || !(obstacleRatio < 1d))
                {
                    continue;
                }

                // Converts the fraction to a distance from the segment start; crossings within 0.1
                // of either end are dropped.
                double position = segmentRatio * length;
                if (!(position > 0.1) || !(position < length - 0.1))
                {
                    continue;
                }
                // Grows the local buffer by doubling; the array held by the caller is not
                // replaced.
                if (count == positions.Length)
                {
                    double[] grown = new double[positions.Length * 2];
                    Array.Copy(positions, 0, grown, 0, count);
                    positions = grown;
                }
                positions[count++] = position;
            }

            // Tolerance for curve intersection, 1/zoom but never below 0.2: zoom 2 gives 0.5 and
            // zoom 10 gives 0.2.
            double epsilon = Math.Max(0.2, 1d / context.Zoom);

            int quadCount = renderContext.quadCount;
            if (quadCount > 0)
            {
                double[] quads = renderContext.quads;
                GeneralPath curve = new GeneralPath(10);
                // Steps through 10-double records. The first four values are the curve's bounding
                // box, used to skip unreachable curves before the curve is rebuilt in the reused
                // path.
                for (int index = 0; index < quadCount; index += 10)
                {
                    if (maxX <= quads[index] || maxY <= quads[index + 1] || minX >= quads[index + 2] || minY >= quads[index + 3])
                    {
                        continue;
                    }
                    curve.Clear();
                    curve.MoveTo(quads[index + 4], quads[index + 5]);
                    curve.QuadTo(quads[index + 6], quads[index + 7], quads[index + 8], quads[index + 9]);
                    // The result is scaled by the segment length below, so it is a fraction along
                    // the path segment, and PositiveInfinity signals no hit. The call returns one
                    // value, so at most one crossing is recorded per curve.
                    double ratio = curve.FindLineIntersection(new PointD(x1, y1), new PointD(x2, y2), epsilon);
                    if (ratio == double.PositiveInfinity)
                    {
                        continue;
                    }
                    double position = ratio * length;
                    if (!(position > 0.1) || !(position < length - 0.1))
                    {
                        continue;
                    }
                    if (count == positions.Length)
                    {
                        double[] grown = new double[positions.Length * 2];
                        Array.Copy(positions, 0, grown, 0, count);
                        positions = grown;
                    }
                    positions[count++] = position;
                }
            }

            int cubicCount = renderContext.cubicCount;
            if (cubicCount > 0)
            {
                double[] cubics = renderContext.cubics;
                GeneralPath curve = new GeneralPath(12);
                // Same procedure as the quadratic pass, with 12-double records.
                for (int index = 0; index < cubicCount; index += 12)
                {
                    if (maxX <= cubics[index] || maxY <= cubics[index + 1] || minX >= cubics[index + 2] || minY >= cubics[index + 3])
                    {
                        continue;
                    }
                    curve.Clear();
                    curve.MoveTo(cubics[index + 4], cubics[index + 5]);
                    curve.CubicTo(cubics[index + 6], cubics[index + 7], cubics[index + 8], cubics[index + 9], cubics[index + 10], cubics[index + 11]);
                    double ratio = curve.FindLineIntersection(new PointD(x1, y1), new PointD(x2, y2), epsilon);
                    if (ratio == double.PositiveInfinity)
                    {
                        continue;
                    }
                    double position = ratio * length;
                    if (!(position > 0.1) || !(position < length - 0.1))
                    {
                        continue;
                    }
                    if (count == positions.Length)
                    {
                        double[] grown = new double[positions.Length * 2];
                        Array.Copy(positions, 0, grown, 0, count);
                        positions = grown;
                    }
                    positions[count++] = position;
                }
            }

            // Sorting puts the crossings in order along the segment, which CreateBridges needs in
            // order to merge overlapping gaps.
            if (count > 0)
            {
                Array.Sort(positions, 0, count);
                CreateBridges(path, x1, y1, dx, dy, unitX, unitY, length, positions, count, callback, context);
            }
        }

        /// <summary>
        /// Turns sorted crossing distances into gaps of the callback's width, each centred on its
        /// crossing and clamped to the segment, and merges gaps that overlap. Example: width 10,
        /// length 100 and crossings 20, 27, 50 give [15,25], extended to [15,32] by 27, then
        /// [45,55], so two bridges are drawn. Each gap becomes a line to its start followed by the
        /// shape, or goes to the callback for the Custom style.
        /// </summary>
        private void CreateBridges(GeneralPath path, double x1, double y1, double dx, double dy, double unitX, double unitY, double length, double[] positions, int count, IBridgeCallback callback, RenderContext context)
        {
            double halfWidth = callback.GetBridgeWidth(context) * 0.5;
            double start = Math.Max(0d, positions[0] - halfWidth);
            double end = Math.Min(length, positions[0] + halfWidth);
            BridgeCrossingStyle style = callback.GetCrossingStyle(context);
            bool flipped;
            double height;
            // The Custom style leaves all drawing to the callback, so orientation and height are
            // not read.
            if (style == BridgeCrossingStyle.Custom)
            {
                flipped = false;
                height = 0d;
            }
            else
            {
                flipped = IsFlipped(unitX, unitY, callback.GetOrientationStyle(context));
                height = callback.GetBridgeHeight(context);
            }

            for (int i = 1; i < count; i++)
            {
                double position = positions[i];
                double nextStart = Math.Max(0d, position - halfWidth);
                double nextEnd = Math.Min(length, position + halfWidth);
                // A gap starting strictly past the current end opens a new bridge; touching or
                // overlapping gaps are joined into one.
                if (nextStart > end)
                {
                    double startX = x1 + start / length * dx;
                    double startY = y1 + start / length * dy;
                    if (style != BridgeCrossingStyle.Custom)
                    {
                        path.LineTo(startX, startY);
                        AppendBridgeShape(path, start, startX, startY, end, x1 + end / length * dx, y1 + end / length * dy, unitX, unitY, callback, context, style, flipped, height);
                    }
                    else
                    {
                        // The callback must reach the gap start itself; the default callback draws
                        // a line there and then moves to the gap end.
                        callback.AddBridge(context, path, new PointD(startX, startY), new PointD(x1 + end / length * dx, y1 + end / length * dy), end - start);
                    }
                    start = nextStart;
                    end = nextEnd;
                }
                else
                {
                    end = nextEnd;
                }
            }

            // Emits the last gap, which is still open after the loop; a gap clamped to zero width
            // is skipped.
            if (end > start)
            {
                double startX = x1 + start / length * dx;
                double startY = y1 + start / length * dy;
                if (style != BridgeCrossingStyle.Custom)
                {
                    path.LineTo(startX, startY);
                    AppendBridgeShape(path, start, startX, startY, end, x1 + end / length * dx, y1 + end / length * dy, unitX, unitY, callback, context, style, flipped, height);
                }
                else
                {
                    callback.AddBridge(context, path, new PointD(startX, startY), new PointD(x1 + end / length * dx, y1 + end / length * dy), end - start);
                }
            }
        }

        /// <summary>
        /// Draws one gap shape from the current pen position at the gap start to the gap end. The
        /// bump goes along the normal (-unitY, unitX) of the segment direction, negated when
        /// flipped. The Scaled variants take their height as half the gap length; the others use
        /// the given height.
        /// </summary>
        private void AppendBridgeShape(GeneralPath path, double start, double startX, double startY, double end, double endX, double endY, double unitX, double unitY, IBridgeCallback callback, RenderContext context, BridgeCrossingStyle style, bool flipped, double height)
        {
            switch (style)
            {
                // Two quadratics meet at the gap midpoint raised by half the gap, giving a rounded
                // arc as high as half its width. Example: start (0,0), end (10,0), not flipped:
                // control (0,5), midpoint (5,5), control (10,5), end (10,0).
                case BridgeCrossingStyle.ArcScaled:
                {
                    double spanX = endX - startX;
                    double spanY = endY - startY;
                    if (flipped)
                    {
                        path.QuadTo(startX + spanY * 0.5, startY - spanX * 0.5, startX + (spanY + spanX) * 0.5, startY + (spanY - spanX) * 0.5);
                        path.QuadTo(endX + spanY * 0.5, endY - spanX * 0.5, endX, endY);
                    }
                    else
                    {
                        path.QuadTo(startX - spanY * 0.5, startY + spanX * 0.5, startX + (spanX - spanY) * 0.5, startY + (spanX + spanY) * 0.5);
                        path.QuadTo(endX - spanY * 0.5, endY + spanX * 0.5, endX, endY);
                    }
                    return;
                }
                // When the height is below half the gap, rounded corners with an inset equal to
                // the height are joined by a straight top; otherwise two quadratics meet at the
                // raised midpoint. Example: gap 10, height 3: the shape rises to 3 units past the
                // start, runs straight to 3 units before the end, then drops.
                case BridgeCrossingStyle.Arc:
                {
                    double offset = flipped ? -height : height;
                    double halfGap = (end - start) * 0.5;
                    if (height < halfGap)
                    {
                        double inset = height;
                        path.QuadTo(startX - unitY * offset, startY + unitX * offset, startX - unitY * offset + unitX * inset, startY + unitX * offset + unitY * inset);
                        path.LineTo(endX - unitY * offset - unitX * inset, endY + unitX * offset - unitY * inset);
                        path.QuadTo(endX - unitY * offset, endY + unitX * offset, endX, endY);
                    }
                    else
                    {
                        path.QuadTo(startX - unitY * offset, startY + unitX * offset, startX - unitY * offset + unitX * halfGap, startY + unitX * offset + unitY * halfGap);
                        path.QuadTo(endX - unitY * offset, endY + unitX * offset, endX, endY);
                    }
                    return;
                }
                // Hands the whole gap to the callback.
                case BridgeCrossingStyle.Custom:
                    callback.AddBridge(context, path, new PointD(startX, startY), new PointD(endX, endY), end - start);
                    return;
                // Places the apex at the midpoint raised by half the gap, so both sides slope at
                // 45 degrees.
                case BridgeCrossingStyle.TriangleScaled:
                {
                    double spanX = endX - startX;
                    double spanY = endY - startY;
                    if (flipped)
                    {
                        path.LineTo(startX + (spanY + spanX) * 0.5, startY + (spanY - spanX) * 0.5);
                    }
                    else
                    {
                        path.LineTo(startX + (spanX - spanY) * 0.5, startY + (spanX + spanY) * 0.5);
                    }
                    path.LineTo(endX, endY);
                    return;
                }
                // Rises by the height at the gap start, runs across at that height, and drops at
                // the gap end.
                case BridgeCrossingStyle.Rectangle:
                {
                    double offset = flipped ? -height : height;
                    path.LineTo(startX - unitY * offset, startY + unitX * offset);
                    path.LineTo(endX - unitY * offset, endY + unitX * offset);
                    path.LineTo(endX, endY);
                    return;
                }
                // When half the gap exceeds the height, the shape is a trapezoid with 45-degree
                // sides; otherwise a single apex sits at the midpoint, raised by the height.
                case BridgeCrossingStyle.Triangle:
                {
                    double offset = flipped ? -height : height;
                    double halfGap = 0.5 * (end - start);
                    if (halfGap > height)
                    {
                        double inset = height;
                        path.LineTo(startX - unitY * offset + inset * unitX, startY + unitX * offset + inset * unitY);
                        path.LineTo(endX - unitY * offset - inset * unitX, endY + unitX * offset - inset * unitY);
                    }
                    else
                    {
                        double inset = halfGap;
                        path.LineTo(startX - unitY * offset + inset * unitX, startY + unitX * offset + inset * unitY);
                    }
                    path.LineTo(endX, endY);
                    return;
                }
                // Draws a rectangle whose height is half the gap length.
                case BridgeCrossingStyle.RectangleScaled:
                {
                    double spanX = endX - startX;
                    double spanY = endY - startY;
                    if (flipped)
                    {
                        path.LineTo(startX + spanY * 0.5, startY - spanX * 0.5);
                        path.LineTo(endX + spanY * 0.5, endY - spanX * 0.5);
                    }
                    else
                    {
                        path.LineTo(startX - spanY * 0.5, startY + spanX * 0.5);
                        path.LineTo(endX - spanY * 0.5, endY + spanX * 0.5);
                    }
                    path.LineTo(endX, endY);
                    return;
                }
                // Any other style leaves the gap open by moving the pen to the gap end without
                // drawing.
                default:
                    path.MoveTo(endX, endY);
                    return;
            }
        }

        /// <summary>
        /// Decides from the unit direction whether the bump uses the negated normal. Up never flips
        /// and Down always flips; Left and Right depend on the sign of dy and flip horizontal
        /// segments only when dx &gt; 0. Positive flips segments with dx &gt; 0 and vertical ones
        /// with dy &gt; 0, and Negative mirrors it.
        /// </summary>
        private bool IsFlipped(double dx, double dy, BridgeOrientationStyle style)
        {
            switch (style)
            {
                case BridgeOrientationStyle.Up:
                    return false;
                case BridgeOrientationStyle.Down:
                    return true;
                case BridgeOrientationStyle.Left:
                    if (dy < 0d)
                    {
                        return true;
                    }
                    if (dy == 0d)
                    {
                        return dx > 0d;
                    }
                    return false;
                case BridgeOrientationStyle.Right:
                    if (dy > 0d)
                    {
                        return true;
                    }
                    if (dy != 0d)
                    {
                        return false;
                    }
                    return dx > 0d;
                case BridgeOrientationStyle.FlowRight:
                    // Uses the dominant axis and flips when the dominant component is zero or
                    // negative; FlowLeft below flips when it is zero or positive. Example:
                    // direction (0.8, -0.6) is x-dominant, so FlowRight leaves it unflipped and
                    // FlowLeft flips it.
                    return Math.Abs(dx) > Math.Abs(dy) ? dx <= 0d : dy <= 0d;
                case BridgeOrientationStyle.Positive:
                    if (dx > 0d)
                    {
                        return true;
                    }
                    if (dx != 0d)
                    {
                        return false;
                    }
                    return dy > 0d;
                case BridgeOrientationStyle.Negative:
                    if (dx < 0d)
                    {
                        return true;
                    }
                    if (dx != 0d)
                    {
                        return false;
                    }
                    return dy < 0d;
                case BridgeOrientationStyle.FlowLeft:
                default:
                    return Math.Abs(dx) > Math.Abs(dy) ? dx >= 0d : dy >= 0d;
            }
        }

        protected virtual void RemoveOldCanvasListeners([NotNull] CanvasControl canvas)
        {
            canvas.PrepareRenderContext -= OnPrepareRenderContext;
        }

        protected virtual void AddNewCanvasListeners([NotNull] CanvasControl canvas)
        {
            // Removing the handler first keeps it attached only once, even if this canvas was
            // already hooked.
            canvas.PrepareRenderContext -= OnPrepareRenderContext;
            canvas.PrepareRenderContext += OnPrepareRenderContext;
        }

        /// <summary>
        /// Runs for each render context the canvas prepares. The replacement context carries a
        /// fresh decision store, so obstacles from one pass never reach the next.
        /// </summary>
        private void OnPrepareRenderContext(object sender, PrepareRenderContextEventArgs args)
        {
            if (args.Context.Zoom < zoomThreshold)
            {
                return;
            }
            args.Context = new LineHighlightContext(args.Context, this);
            DecorateContext(args.Context);
        }

        /// <summary>
        /// Default Custom-style bridge: draws up to the gap start and moves to the gap end, leaving
        /// the crossing undrawn; gapLength is not used here.
        /// </summary>
        public virtual void AddBridge([NotNull] RenderContext context, [NotNull] GeneralPath path, PointD start, PointD end, double gapLength)
        {
            path.LineTo(start);
            path.MoveTo(end);
        }

        /// <summary>
        /// Per-pass obstacle store, reached through Lookup. The counts give the doubles used, not
        /// the number of segments: lines take 4 doubles each, quadratic records 10 and cubic
        /// records 12. The arrays start at 128 doubles and are replaced by larger copies when
        /// grown.
        /// </summary>
        private sealed class DecisionRenderContext
        {
            internal int lineCount;
            internal int quadCount;
            internal int cubicCount;
            internal long hash;
            internal double[] lines = new double[128];
            internal double[] quads = new double[128];
            internal double[] cubics = new double[128];
        }

        /// <summary>
        /// Context handed to obstacle providers: it matches the wrapped context except that
        /// Viewport returns the enlarged bounds given at construction.
        /// </summary>
        private sealed class MyRenderContext : RenderContext, ILookup, ICanvasContext
        {
            private readonly RenderContext foldingAndUnfolding;
            private readonly RectD myBounds;
            public MyRenderContext(RenderContext context, RectD bounds)
            {
                foldingAndUnfolding = context;
                myBounds = bounds;
            }

            public object Lookup(Type serviceType)
            {
                return foldingAndUnfolding.Lookup(serviceType);
            }

            public double Zoom
            {
                get { return foldingAndUnfolding.Zoom; }
            }

            public double ZoomLevel
            {
                get { return foldingAndUnfolding.ZoomLevel; }
            }

            public CanvasControl CanvasControl
            {
                get { return foldingAndUnfolding.CanvasControl; }
            }

            public RectD Viewport
            {
                get { return myBounds; }
            }

            public Transform ModelTransform
            {
                get { return foldingAndUnfolding.ModelTransform; }
            }

            public Transform ViewTransform
            {
                get { return foldingAndUnfolding.ViewTransform; }
            }

            public Transform ViewControlTransform
            {
                get { return foldingAndUnfolding.ViewControlTransform; }
            }

            public PointD TransformModelToView(PointD point)
            {
                return foldingAndUnfolding.TransformModelToView(point);
            }

            public PointD TransformViewToModel(PointD point)
            {
                return foldingAndUnfolding.TransformViewToModel(point);
            }

            public PointD TransformViewToControl(PointD point)
            {
                return foldingAndUnfolding.TransformViewToControl(point);
            }
        }

        /// <summary>
        /// Wraps a prepared context and answers lookups for FoldingManager and
        /// DecisionRenderContext itself, forwarding all other lookups and every other member to the
        /// wrapped context. Each instance owns a new decision store, so each rendering pass starts
        /// empty.
        /// </summary>
        private class LineHighlightContext : RenderContext, ILookup, ICanvasContext
        {
            private readonly RenderContext context;
            private readonly DecisionRenderContext renderContext;
            private readonly FoldingManager highlightManager;
            public LineHighlightContext(RenderContext contextParam, FoldingManager manager)
            {
                context = contextParam;
                renderContext = new DecisionRenderContext();
                highlightManager = manager;
            }

            public object Lookup(Type serviceType)
            {
                if (serviceType == typeof(FoldingManager))
                {
                    return highlightManager;
                } 
                else if (serviceType == typeof(DecisionRenderContext))
                {
                    return renderContext;
                }
                return context.Lookup(serviceType);
            }

            public double Zoom
            {
                get { return context.Zoom; }
            }

            public double ZoomLevel
            {
                get { return context.ZoomLevel; }
            }

            public CanvasControl CanvasControl
            {
                get { return context.CanvasControl; }
            }

            public RectD Viewport
            {
                get { return context.Viewport; }
            }

            public Transform ModelTransform
            {
                get { return context.ModelTransform; }
            }

            public Transform ViewTransform
            {
                get { return context.ViewTransform; }
            }

            public Transform ViewControlTransform
            {
                get { return context.ViewControlTransform; }
            }

            public PointD TransformModelToView(PointD point)
            {
                return context.TransformModelToView(point);
            }

            public PointD TransformViewToModel(PointD point)
            {
                return context.TransformViewToModel(point);
            }

            public PointD TransformViewToControl(PointD point)
            {
                return context.TransformViewToControl(point);
            }
        }

        /// <summary>
        /// Default callback that reads the manager's current properties on every call and routes
        /// Custom bridges to the manager's virtual AddBridge, so a subclass override of AddBridge
        /// takes effect.
        /// </summary>
        private sealed class ManagerBridgeCallback : IBridgeCallback
        {
            private readonly FoldingManager manager;

            public ManagerBridgeCallback(FoldingManager manager)
            {
                this.manager = manager;
            }

            public BridgeCrossingStyle GetCrossingStyle(RenderContext context)
            {
                return manager.CrossingStyle;
            }

            public BridgeOrientationStyle GetOrientationStyle(RenderContext context)
            {
                return manager.OrientationStyle;
            }

            public double GetBridgeWidth(RenderContext context)
            {
                return manager.BridgeWidth;
            }

            public double GetBridgeHeight(RenderContext context)
            {
                return manager.BridgeHeight;
            }

            public void AddBridge(RenderContext context, GeneralPath path, PointD start, PointD end, double gapLength)
            {
                manager.AddBridge(context, path, start, end, gapLength);
            }
        }
    }
}
