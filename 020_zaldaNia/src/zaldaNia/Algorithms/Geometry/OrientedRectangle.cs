/*
 * Models a rectangle at any rotation using an anchor corner, a width, a height and a unit up
 * vector. The height runs along up and the width along the perpendicular (-upY, upX). Every
 * mutator rewrites fields and sets boundsDirty, so BoundingBox rebuilds its cached axis-aligned
 * box from the four corners on its next read. Containment and intersection tests take a shortcut
 * when up is exactly (0,-1). Otherwise they project coordinates into a local frame where the shape
 * spans [0,w]×[0,h], with eps widening every side. GetIntersection clips a segment in that frame
 * with an outcode loop and maps the resulting point back.
 */
namespace zaldaNia.Algorithms.Geometry {
    public class OrientedRectangle : IOrientedRectangle {
        /// <summary>
        /// Corner that the other three corners are built from: corner 2 is anchor+up·height and
        /// corner 4 is anchor+(-upY, upX)·width.
        /// </summary>
        private double anchorX;
        private double anchorY;
        private double width;
        private double height;
        /// <summary>
        /// Up direction. ApplyUpVector and the Angle setter always store it as a unit vector; the
        /// copy constructor and CopyFrom copy it as is.
        /// </summary>
        private double upX;
        private double upY;
        /// <summary>
        /// Cached result of BoundingBox, valid only while boundsDirty is false.
        /// </summary>
        private RectD boundingBox;
        /// <summary>
        /// The anchor is placed at (X, Y+Height), the corner with the larger y. With the default up
        /// (0,-1), the corners become (X,Y+H), (X,Y), (X+W,Y) and (X+W,Y+H), so the shape covers
        /// exactly the given box.
        /// </summary>
        public OrientedRectangle([NotNull] RectD rect) : this(rect.X, rect.Y + rect.Height, rect.Width, rect.Height) {
        }
        /// <summary>
        /// Copies the up vector straight from the source instead of passing it through
        /// ApplyUpVector, so it is kept without renormalising.
        /// </summary>
        public OrientedRectangle([NotNull] OrientedRectangle rect) : this(rect.AnchorX, rect.AnchorY, rect.Width, rect.Height) {
            upX = rect.UpX;
            upY = rect.UpY;
        }
        public OrientedRectangle([NotNull] PointD anchor, [NotNull] SizeD size) : this(anchor.x, anchor.y, size.Width, size.Height) {
        }
        /// <summary>
        /// The point is used as the anchor, not as a centre. The up vector is normalised by the
        /// six-value constructor.
        /// </summary>
        public OrientedRectangle([NotNull] PointD position, [NotNull] SizeD size, [NotNull] Vector2D upVector) : this(position.x, position.y, size.Width, size.Height, upVector.X, upVector.Y) {
        }
        /// <summary>
        /// Starts true so that the first BoundingBox read computes the box, including for instances
        /// built through constructors that never call a setter.
        /// </summary>
        private bool boundsDirty = true;
        /// <summary>
        /// Leaves up at (0,-1), the orientation that HasDefaultOrientation and the axis-aligned
        /// fast paths detect.
        /// </summary>
        public OrientedRectangle(double anchorX, double anchorY, double width, double height) {
            this.anchorX = anchorX;
            this.anchorY = anchorY;
            this.width = width;
            this.height = height;
            upX = 0d;
            upY = -1d;
        }
        public OrientedRectangle(double anchorX, double anchorY, double width, double height, double upX, double upY) : this(anchorX, anchorY, width, height) {
            this.ApplyUpVector(upX, upY);
        }
        /// <summary>
        /// Only a negative width or height counts as empty; a size of zero does not.
        /// </summary>
        public virtual bool IsEmpty {
            get {
                return width < 0d || height < 0d;
            }
        }
        /// <summary>
        /// Setting goes through SetAnchor, so the cached bounds are invalidated.
        /// </summary>
        [NotNull]
        public virtual PointD Anchor {
            get {
                return new PointD(anchorX, anchorY);
            }
            set {
                SetAnchor(value.X, value.Y);
            }
        }
        public virtual void SetAnchor(double x, double y) {
            anchorX = x;
            anchorY = y;
            boundsDirty = true;
        }
        public virtual double AnchorX {
            get {
                return anchorX;
            }
        }
        public virtual double AnchorY {
            get {
                return anchorY;
            }
        }
        [NotNull]
        public virtual SizeD Size {
            get {
                return new SizeD(width, height);
            }
            set {
                SetSize(value.Width, value.Height);
            }
        }
        public virtual void SetSize(double width, double height) {
            this.width = width;
            this.height = height;
            boundsDirty = true;
        }
        public virtual double Width {
            get {
                return width;
            }
        }
        public virtual double Height {
            get {
                return height;
            }
        }
        /// <summary>
        /// Only the public path sets boundsDirty; the constructors rely on the field's initial true
        /// value.
        /// </summary>
        public virtual void SetUpVector(double x, double y) {
            this.ApplyUpVector(x, y);
            boundsDirty = true;
        }
        /// <summary>
        /// Axis-aligned inputs are snapped to exact ±1 and 0, so (0,-7) yields (0,-1) exactly and
        /// is recognised by HasDefaultOrientation. Other inputs are divided by their length, so
        /// (3,4) becomes (0.6,0.8). A zero vector has no direction and is rejected.
        /// </summary>
        private void ApplyUpVector(double x, double y) {
            if (x == 0d) {
                if (y == 0d) {
                    throw new System.ArgumentException("Invalid up vector: (0,0).");
                }
                upX = 0d;
                upY = y > 0d ? 1 : -1;
                return;
            }
            if (y == 0d) {
                upX = x > 0d ? 1 : -1;
                upY = 0d;
                return;
            }
            double length = System.Math.Sqrt(x * x + y * y);
            upX = x / length;
            upY = y / length;
        }
        public virtual double UpX {
            get {
                return upX;
            }
        }
        public virtual double UpY {
            get {
                return upY;
            }
        }
        /// <summary>
        /// Angle 0 is the default up (0,-1), since atan2(0,1) is 0. The setter stores up = (-sin,
        /// -cos), which is already unit length. It replaces a zero result with positive zero, so
        /// angle 0 gives exactly (0,-1) without a negative zero in upX.
        /// </summary>
        public virtual double Angle {
            get {
                return System.Math.Atan2(-upX, -upY);
            }
            set {
                double sin = System.Math.Sin(value);
                upX = sin == 0d ? 0d : -sin;
                double cos = System.Math.Cos(value);
                upY = cos == 0d ? 0d : -cos;
                boundsDirty = true;
            }
        }
        public virtual void Move(double dx, double dy) {
            anchorX += dx;
            anchorY += dy;
            boundsDirty = true;
        }
        /// <summary>
        /// Centre is anchor + up·h/2 + (-upY, upX)·w/2.
        /// </summary>
        [NotNull]
        public virtual PointD Center {
            get {
                double halfHeight = height * 0.5;
                double halfWidth = width * 0.5;
                double centerX = anchorX + upX * halfHeight - upY * halfWidth;
                double centerY = anchorY + upY * halfHeight + upX * halfWidth;
                return new PointD(centerX, centerY);
            }
            set {
                SetCenter(value.X, value.Y);
            }
        }
        /// <summary>
        /// Inverse of the Center getter. Example: default up, w=4, h=2, centre (2,5) gives anchorX
        /// = 2 - 0·1 + (-1)·2 = 0 and anchorY = 5 - (-1)·1 - 0·2 = 6. Reading Center back then
        /// returns (2,5).
        /// </summary>
        public virtual void SetCenter(double x, double y) {
            double halfHeight = height * 0.5;
            double halfWidth = width * 0.5;
            anchorX = x - upX * halfHeight + upY * halfWidth;
            anchorY = y - upY * halfHeight - upX * halfWidth;
            boundsDirty = true;
        }
        /// <summary>
        /// The min and max of the four corners on each axis form the box. Example: anchor (0,10),
        /// default up, w=4, h=3 gives corners (0,10), (0,7), (4,7), (4,10) and the box (0,7,4,3).
        /// The result is cached until a mutator sets boundsDirty.
        /// </summary>
        [NotNull]
        public virtual RectD BoundingBox {
            get {
                if (boundsDirty) {
                    PointD[] points = GetPoints(this);
                    double minX = System.Math.Min(System.Math.Min(points[0].x, points[1].x), System.Math.Min(points[2].x, points[3].x));
                    double maxX = System.Math.Max(System.Math.Max(points[0].x, points[1].x), System.Math.Max(points[2].x, points[3].x));
                    double minY = System.Math.Min(System.Math.Min(points[0].y, points[1].y), System.Math.Min(points[2].y, points[3].y));
                    double maxY = System.Math.Max(System.Math.Max(points[0].y, points[1].y), System.Math.Max(points[2].y, points[3].y));
                    boundingBox = new RectD(minX, minY, maxX - minX, maxY - minY);
                    boundsDirty = false;
                }
                return boundingBox;
            }
        }
        /// <summary>
        /// closed is passed through to RectD.Contains, and no eps margin is added.
        /// </summary>
        public virtual bool Contains(double x, double y, bool closed = false) {
            return ContainsCore(this, x, y, 0d, closed);
        }
        /// <summary>
        /// Pairs the eight values from GetCoordinates: index steps 0, 2, 4, 6 fill points[0..3],
        /// and the loop stops at index 8.
        /// </summary>
        [NotNull]
        public static PointD[] GetPoints([NotNull] OrientedRectangle rect) {
            double[] coordinates = GetCoordinates(rect);
            PointD[] points = new PointD[4];
            int index = 0;
            while (true) {
                if (index >= coordinates.Length - 1) {
                    break;
                }
                points[index / 2] = new PointD(coordinates[index], coordinates[index + 1]);
                index += 2;
            }
            return points;
        }
        /// <summary>
        /// Corners in perimeter order: the anchor, then anchor+up·h, then the opposite corner, then
        /// anchor+right·w, where right is (-uy, ux).
        /// </summary>
        [NotNull]
        public static double[] GetCoordinates([NotNull] OrientedRectangle rect) {
            double w = rect.width;
            double h = rect.height;
            double x1 = rect.anchorX;
            double y1 = rect.anchorY;
            double ux = rect.upX;
            double uy = rect.upY;
            double x2 = x1 + ux * h;
            double y2 = y1 + uy * h;
            double x3 = x1 + ux * h - uy * w;
            double y3 = y1 + uy * h + ux * w;
            double x4 = x1 - uy * w;
            double y4 = y1 + ux * w;
            return new double[]{x1, y1, x2, y2, x3, y3, x4, y4};
        }
        /// <summary>
        /// Grows the box by eps on every side, so width and height each gain 2·eps.
        /// </summary>
        [NotNull]
        private static RectD Enlarge([NotNull] RectD rect, double eps) {
            return new RectD(rect.X - eps, rect.Y - eps, rect.Width + 2d * eps, rect.Height + 2d * eps);
        }
        /// <summary>
        /// When eps is zero or negative, the box is tested unchanged.
        /// </summary>
        private static bool RectContains([NotNull] RectD rect, double x, double y, double eps) {
            RectD enlarged = rect;
            if (eps > 0d) {
                enlarged = Enlarge(rect, eps);
            }
            return enlarged.Contains(x, y);
        }
        private static bool SegmentIntersectsRect(double x1, double y1, double x2, double y2, [NotNull] RectD rect, double eps) {
            RectD enlarged = rect;
            if (eps > 0d) {
                enlarged = Enlarge(rect, eps);
            }
            return LineSegment.Intersects(enlarged, x1, y1, x2, y2);
        }
        /// <summary>
        /// First tests whether any corner of rect1 lies in rect2. It then tests whether any edge of
        /// rect2 meets rect1, which catches crossings where no corner of rect1 is inside.
        /// </summary>
        public static bool Intersects([NotNull] OrientedRectangle rect1, [NotNull] OrientedRectangle rect2, double eps) {
            if (rect1.CornersContained(rect2, eps)) {
                return true;
            }
            return rect2.EdgesIntersect(rect1, eps);
        }
        /// <summary>
        /// Rebuilds the four corners in GetCoordinates order and tests the closed loop of edges
        /// 1-2, 2-3, 3-4, 4-1 against other. It stops at the first hit.
        /// </summary>
        private bool EdgesIntersect(OrientedRectangle other, double eps) {
            double x1 = anchorX;
            double y1 = anchorY;
            double x2 = x1 + upX * height;
            double y2 = y1 + upY * height;
            double x3 = x2 - upY * width;
            double y3 = y2 + upX * width;
            double x4 = x1 - upY * width;
            double y4 = y1 + upX * width;
            if (IntersectsSegment(other, x1, y1, x2, y2, eps)) {
                return true;
            }
            if (IntersectsSegment(other, x2, y2, x3, y3, eps)) {
                return true;
            }
            if (IntersectsSegment(other, x3, y3, x4, y4, eps)) {
                return true;
            }
            return IntersectsSegment(other, x4, y4, x1, y1, eps);
        }
        /// <summary>
        /// Computes each corner only when the previous corner was outside other, so it returns as
        /// soon as one corner is inside.
        /// </summary>
        private bool CornersContained(OrientedRectangle other, double eps) {
            double x1 = anchorX;
            double y1 = anchorY;
            if (ContainsPoint(other, x1, y1, eps)) {
                return true;
            }
            double x2 = x1 + upX * height;
            double y2 = y1 + upY * height;
            if (ContainsPoint(other, x2, y2, eps)) {
                return true;
            }
            double x3 = x2 - upY * width;
            double y3 = y2 + upX * width;
            if (ContainsPoint(other, x3, y3, eps)) {
                return true;
            }
            double x4 = x1 - upY * width;
            double y4 = y1 + upX * width;
            return ContainsPoint(other, x4, y4, eps);
        }
        /// <summary>
        /// Negative sizes on either shape give false. An anchor inside the box (grown by eps) gives
        /// true.
        /// </summary>
        public static bool Intersects([NotNull] OrientedRectangle orientedRectangle, [NotNull] RectD rectangle, double eps) {
            if (rectangle.Width < 0d || rectangle.Height < 0d) {
                return false;
            }
            double ax = orientedRectangle.anchorX;
            double ay = orientedRectangle.anchorY;
            double w = orientedRectangle.width;
            double h = orientedRectangle.height;
            if (w < 0d || h < 0d) {
                return false;
            }
            if (RectContains(rectangle, ax, ay, eps)) {
                return true;
            }
            // The default orientation spans [ax, ax+w] × [ay-h, ay], so a strict interval overlap
            // on each axis, widened by eps, decides the answer.
            if (orientedRectangle.HasDefaultOrientation()) {
                if (!(rectangle.X + rectangle.Width > ax - eps)) {
                    return false;
                }
                if (!(rectangle.Y + rectangle.Height > ay - h - eps)) {
                    return false;
                }
                if (!(rectangle.X < ax - eps + (w + 2d * eps))) {
                    return false;
                }
                return rectangle.Y < ay - h - eps + (h + 2d * eps);
            }
            // Catches the box lying inside the rotated shape through its (X,Y) corner. If that
            // fails, the shape's four edges are tested against the box.
            if (ContainsPoint(orientedRectangle, rectangle.X, rectangle.Y, eps)) {
                return true;
            }
            double ux = orientedRectangle.UpX;
            double uy = orientedRectangle.UpY;
            double rectHeight = orientedRectangle.Height;
            double rectWidth = orientedRectangle.Width;
            double x1 = orientedRectangle.AnchorX;
            double y1 = orientedRectangle.AnchorY;
            double x2 = x1 + ux * rectHeight;
            double y2 = y1 + uy * rectHeight;
            if (SegmentIntersectsRect(x1, y1, x2, y2, rectangle, eps)) {
                return true;
            }
            double x3 = x1 + ux * rectHeight - uy * rectWidth;
            double y3 = y1 + uy * rectHeight + ux * rectWidth;
            if (SegmentIntersectsRect(x2, y2, x3, y3, rectangle, eps)) {
                return true;
            }
            double x4 = x1 - uy * rectWidth;
            double y4 = y1 + ux * rectWidth;
            if (SegmentIntersectsRect(x3, y3, x4, y4, rectangle, eps)) {
                return true;
            }
            return SegmentIntersectsRect(x4, y4, x1, y1, rectangle, eps);
        }
        /// <summary>
        /// Exact comparison, so only an up vector of exactly (0,-1) takes the axis-aligned
        /// shortcuts.
        /// </summary>
        private bool HasDefaultOrientation() {
            return upX == 0d && upY == -1d;
        }
        public static bool ContainsPoint([NotNull] OrientedRectangle rect, [NotNull] PointD p, double eps) {
            return ContainsPoint(rect, p.x, p.y, eps);
        }
        /// <summary>
        /// Always tests with closed set to false.
        /// </summary>
        public static bool ContainsPoint([NotNull] OrientedRectangle rect, double x, double y, double eps) {
            return ContainsCore(rect, x, y, eps, false);
        }
        /// <summary>
        /// In the default orientation the shape is the box [ax-eps, ax+w+eps] × [ay-h-eps, ay+eps].
        /// Otherwise the point is projected onto right (-uy, ux) and up (ux, uy) and tested against
        /// [-eps, w+eps] × [-eps, h+eps].
        /// </summary>
        private static bool ContainsCore([NotNull] OrientedRectangle rect, double x, double y, double eps, bool closed) {
            double ux = rect.upX;
            double uy = rect.upY;
            if (rect.HasDefaultOrientation()) {
                return RectD.Contains(rect.anchorX - eps, rect.anchorY - rect.height - eps, rect.width + 2d * eps, rect.height + 2d * eps, x, y, closed);
            }
            double ax = rect.anchorX;
            double ay = rect.anchorY;
            double w = rect.width;
            double h = rect.height;
            if (w < 0d || h < 0d) {
                return false;
            }
            double dx = x - ax;
            double dy = y - ay;
            // Coarse prefilter: every point of the shape lies within w+h of the anchor on each
            // axis. An offset beyond w+h+eps therefore rejects the point before projection.
            double maxDistance = w + h + eps;
            if (dx < -maxDistance || dx > maxDistance || dy < -maxDistance || dy > maxDistance) {
                return false;
            }
            double localX = dx * -uy + dy * ux;
            double localY = dx * ux + dy * uy;
            return RectD.Contains(0d - eps, 0d - eps, w + 2d * eps, h + 2d * eps, localX, localY, closed);
        }
        /// <summary>
        /// A rectangle is convex, so having all four corners of r2 inside r1, widened by eps, is
        /// enough.
        /// </summary>
        public static bool ContainsRectangle([NotNull] OrientedRectangle r1, [NotNull] OrientedRectangle r2, double eps) {
            PointD[] points = GetPoints(r2);
            return ContainsPoint(r1, points[0], eps) && ContainsPoint(r1, points[1], eps) && ContainsPoint(r1, points[2], eps) && ContainsPoint(r1, points[3], eps);
        }
        public static bool IntersectsLine([NotNull] OrientedRectangle rect, [NotNull] LineSegment line, double eps) {
            return IntersectsLine(rect, line.FirstEndPoint, line.SecondEndPoint, eps);
        }
        public static bool IntersectsLine([NotNull] OrientedRectangle rect, [NotNull] PointD lineP1, [NotNull] PointD lineP2, double eps) {
            return IntersectsSegment(rect, lineP1.x, lineP1.y, lineP2.x, lineP2.y, eps);
        }
        /// <summary>
        /// Moves both endpoints into the local frame, where the shape is an axis-aligned box. The
        /// segment is then tested against that box grown by eps.
        /// </summary>
        internal static bool IntersectsSegment(OrientedRectangle rect, double x1, double y1, double x2, double y2, double eps) {
            if (rect.HasDefaultOrientation()) {
                double minX = rect.anchorX - eps;
                double minY = rect.anchorY - rect.height - eps;
                return LineSegment.Intersects(minX, minY, minX + (rect.width + 2d * eps), minY + (rect.height + 2d * eps), x1, y1, x2, y2);
            }
            double ux = rect.upX;
            double uy = rect.upY;
            double ax = rect.anchorX;
            double ay = rect.anchorY;
            double w = rect.width;
            double h = rect.height;
            if (w < 0d || h < 0d) {
                return false;
            }
            double dx1 = x1 - ax;
            double dy1 = y1 - ay;
            double dx2 = x2 - ax;
            double dy2 = y2 - ay;
            double localX1 = dx1 * -uy + dy1 * ux;
            double localY1 = dx1 * ux + dy1 * uy;
            double localX2 = dx2 * -uy + dy2 * ux;
            double localY2 = dx2 * ux + dy2 * uy;
            return LineSegment.Intersects(-eps, -eps, -eps + (w + 2d * eps), -eps + (h + 2d * eps), localX1, localY1, localX2, localY2);
        }
        /// <summary>
        /// Returns a clipped endpoint from ClipSegment, mapped back to world coordinates with x =
        /// ax + lx·(-uy) + ly·ux. It returns null for negative sizes, for a segment that misses, or
        /// when neither endpoint needed clipping, which includes both endpoints lying inside.
        /// </summary>
        [CanBeNull]
        public static PointD GetIntersection([NotNull] OrientedRectangle rect, [NotNull] LineSegment line, double eps) {
            double ux = rect.upX;
            double uy = rect.upY;
            double x1 = line.FirstEndPoint.x;
            double y1 = line.FirstEndPoint.y;
            double x2 = line.SecondEndPoint.x;
            double y2 = line.SecondEndPoint.y;
            if (rect.HasDefaultOrientation()) {
                return ClipSegment(new RectD(rect.anchorX - eps, rect.anchorY - rect.height - eps, rect.width + 2d * eps, rect.height + 2d * eps), x1, y1, x2, y2);
            }
            double ax = rect.anchorX;
            double ay = rect.anchorY;
            double w = rect.width;
            double h = rect.height;
            if (w < 0d || h < 0d) {
                return null;
            }
            x1 -= ax;
            y1 -= ay;
            x2 -= ax;
            y2 -= ay;
            double localX1 = x1 * -uy + y1 * ux;
            double localY1 = x1 * ux + y1 * uy;
            double localX2 = x2 * -uy + y2 * ux;
            double localY2 = x2 * ux + y2 * uy;
            PointD clipped = ClipSegment(new RectD(0d - eps, 0d - eps, w + 2d * eps, h + 2d * eps), localX1, localY1, localX2, localY2);
            if (clipped == null) {
                return null;
            }
            // Inverse of the projection above: the local x runs along (-uy, ux) and the local y
            // along (ux, uy).
            double resultX = ax + clipped.x * -uy + clipped.y * ux;
            double resultY = ay + clipped.x * ux + clipped.y * uy;
            return new PointD(resultX, resultY);
        }
        /// <summary>
        /// Both endpoints lie beyond the same side, so the segment cannot cross the box.
        /// </summary>
        private static bool SharesOutside(int code1, int code2) {
            return (code1 & code2) != 0;
        }
        private static bool BothInside(int code1, int code2) {
            return (code1 | code2) == 0;
        }
        private static bool IsTrivial(int code1, int code2) {
            return SharesOutside(code1, code2) || BothInside(code1, code2);
        }
        /// <summary>
        /// Cohen–Sutherland clipping. Each pass moves an outside endpoint onto the box edge its
        /// outcode names, until both codes are zero or share a bit. Example: box [0,10]², segment
        /// (-5,5)→(5,5): code1 is 1, x1 is moved to 0, y1 stays 5, and (0,5) is returned. When the
        /// first point is clipped, its position wins over the second.
        /// </summary>
        [CanBeNull]
        private static PointD ClipSegment([NotNull] RectD rect, double x1, double y1, double x2, double y2) {
            double minX = rect.X;
            double minY = rect.Y;
            double maxX = minX + rect.Width;
            double maxY = minY + rect.Height;
            int code1 = ComputeOutCode(minX, minY, maxX, maxY, x1, y1);
            int code2 = ComputeOutCode(minX, minY, maxX, maxY, x2, y2);
            bool firstClipped = false;
            bool secondClipped = false;
            // Caps the loop at ten passes; a counter at zero after the loop yields null.
            int iterations = 10;
            while (!IsTrivial(code1, code2) && iterations > 0) {
                iterations--;
                if (code1 != 0) {
                    // Mask 3 covers the left (1) and right (2) bits, so a horizontal violation is
                    // clipped before a vertical one.
                    if ((code1 & 3) != 0) {
                        double clipX = (code1 & 2) != 0 ? maxX : minX;
                        y1 += (clipX - x1) * (y2 - y1) / (x2 - x1);
                        x1 = clipX;
                    } else {
                        double clipY = (code1 & 8) != 0 ? maxY : minY;
                        x1 += (clipY - y1) * (x2 - x1) / (y2 - y1);
                        y1 = clipY;
                    }
                    firstClipped = true;
                    code1 = ComputeOutCode(minX, minY, maxX, maxY, x1, y1);
                } else {
                    if ((code2 & 3) != 0) {
                        double clipX = (code2 & 2) != 0 ? maxX : minX;
                        y2 += (clipX - x2) * (y2 - y1) / (x2 - x1);
                        x2 = clipX;
                    } else {
                        double clipY = (code2 & 8) != 0 ? maxY : minY;
                        x2 += (clipY - y2) * (x2 - x1) / (y2 - y1);
                        y2 = clipY;
                    }
                    secondClipped = true;
                    code2 = ComputeOutCode(minX, minY, maxX, maxY, x2, y2);
                }
            }
            if (iterations == 0) {
                return null;
            }
            if (SharesOutside(code1, code2)) {
                return null;
            }
            if (firstClipped) {
                return new PointD(x1, y1);
            }
            if (secondClipped) {
                return new PointD(x2, y2);
            }
            return null;
        }
        /// <summary>
        /// Bits: 1 for x&lt;minX, 2 for x&gt;maxX, 4 for y&lt;minY and 8 for y&gt;maxY. Points on
        /// the boundary get 0.
        /// </summary>
        private static sbyte ComputeOutCode(double minX, double minY, double maxX, double maxY, double x, double y) {
            sbyte code = 0;
            if (x < minX) {
                code = 1;
            } else if (x > maxX) {
                code = 2;
            }
            if (y < minY) {
                code |= 4;
            } else if (y > maxY) {
                code |= 8;
            }
            return code;
        }
        [NotNull]
        public override string ToString() {
            return GetType().FullName + "[anchorX=" + anchorX.ToString() + ";anchorY=" + anchorY.ToString() + ";width=" + width.ToString() + ";height=" + height.ToString() + ";upX=" + upX.ToString() + ";upY=" + upY.ToString() + "]";
        }
        private static int CompareValues(double value1, double value2) {
            return DoubleComparer.Compare(value1, value2);
        }
        /// <summary>
        /// Requires the same runtime type, then compares all six fields through DoubleComparer.
        /// </summary>
        public override bool Equals([CanBeNull] object o) {
            if ((object)this == o) {
                return true;
            }
            if (o == null || GetType() != o.GetType()) {
                return false;
            }
            OrientedRectangle other = (OrientedRectangle)o;
            return CompareValues(other.anchorX, anchorX) == 0
                && CompareValues(other.anchorY, anchorY) == 0
                && CompareValues(other.height, height) == 0
                && CompareValues(other.width, width) == 0
                && CompareValues(other.upX, upX) == 0
                && CompareValues(other.upY, upY) == 0;
        }
        /// <summary>
        /// Java-style 31·hash mixing of each field's 64-bit pattern folded to 32 bits. Zero fields
        /// map to 0L, so positive and negative zero hash the same.
        /// </summary>
        public override int GetHashCode() {
            int hash = 17;
            long bits = anchorX != 0d ? BitConversion.DoubleToLongBits(anchorX) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            bits = anchorY != 0d ? BitConversion.DoubleToLongBits(anchorY) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            bits = upX != 0d ? BitConversion.DoubleToLongBits(upX) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            bits = upY != 0d ? BitConversion.DoubleToLongBits(upY) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            bits = width != 0d ? BitConversion.DoubleToLongBits(width) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            bits = height != 0d ? BitConversion.DoubleToLongBits(height) : 0L;
            hash = 31 * hash + (int)(bits ^ (long)((ulong)bits >> 32));
            return hash;
        }
        /// <summary>
        /// Goes through the six-value constructor, so the up vector passes through ApplyUpVector
        /// again.
        /// </summary>
        [NotNull]
        public virtual OrientedRectangle GetTranslated(double dx, double dy) {
            return new OrientedRectangle(anchorX + dx, anchorY + dy, width, height, upX, upY);
        }
        [NotNull]
        public virtual OrientedRectangle GetResized(double width, double height) {
            return new OrientedRectangle(anchorX, anchorY, width, height, upX, upY);
        }
        /// <summary>
        /// Copies raw fields, not the cached box, and marks the bounds for recomputation.
        /// </summary>
        public virtual void CopyFrom([NotNull] OrientedRectangle other) {
            anchorX = other.anchorX;
            anchorY = other.anchorY;
            width = other.width;
            height = other.height;
            upX = other.upX;
            upY = other.upY;
            boundsDirty = true;
        }
    }
}
