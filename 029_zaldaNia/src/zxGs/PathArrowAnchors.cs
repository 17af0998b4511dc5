/*
 * Finds where an arrow sits at either end of a path and which way it points. Each method walks the
 * path's elements from one end. At the first non-cubic element of nonzero length it returns the
 * unit vector from the neighbouring point toward the end point, plus an anchor that lies
 * arrow.Length beyond that end along the vector. A cubic element is copied into a two-element
 * path, passed through PxdZ(1.0) and searched recursively. When nothing yields a direction, both
 * methods return false with the anchor at the origin and direction (1,0).
 */
namespace zxGs {
    internal class PathArrowAnchors {
        internal static bool TryGetSourceAnchor(dxfu path, Wx5L arrow, out zaldaNia.Geometry.PointD anchor, out zaldaNia.Geometry.PointD
      direction) {
            dxfu.kx5y cursor = path.wxdq();
            if (cursor.Ox5l()) {
                double startX = cursor.sx5q();
                double startY = cursor.sx5N();
                double[] coordinates = new double[6];
                double previousX = startX;
                double previousY = startY;
                while (cursor.Ox5l()) {
                    double x = cursor.sx5q();
                    double y = cursor.sx5N();
                    // GetCurrent fills coordinates with the element's six values; for a cubic, the
                    // segment is rebuilt from the previous point so the recursive call has its own
                    // start.
                    if (cursor.GetCurrent(coordinates) == Ex5H.CubicTo) {
                        dxfu segment = new dxfu(2);
                        segment.Ixd0(previousX, previousY);
                        segment.kxd9(coordinates[0], coordinates[1], coordinates[2], coordinates[3], coordinates[4], coordinates[5]);
                        if (TryGetSourceAnchor(segment.PxdZ(1.0), arrow, out anchor, out direction))
                            return true;
                    } else {
                        // Example: start (0,0) and point (10,0) give dx -1 and dy 0, so the anchor
                        // is (-arrow.Length, 0) and the direction (-1,0), pointing away from the
                        // path.
                        double dx = startX - x;
                        double dy = startY - y;
                        double length = System.Math.Sqrt(dx * dx + dy * dy);
                        // Zero-length elements, such as a point that repeats the start, are
                        // skipped and the loop moves on.
                        if (length > 0.0) {
                            dx /= length;
                            dy /= length;
                            anchor = new zaldaNia.Geometry.PointD(startX + dx * arrow.Length, startY + dy * arrow.Length);
                            direction = new zaldaNia.Geometry.PointD(dx, dy);
                            return true;
                        }
                    }
                    // Kept so that a later cubic element can be rebuilt from its start point.
                    previousX = x;
                    previousY = y;
                }
            }
            anchor = zaldaNia.Geometry.PointD.Origin;
            direction = new zaldaNia.Geometry.PointD(1.0, 0.0);
            return false;
        }
        internal static bool TryGetTargetAnchor(dxfu path, Wx5L arrow, out zaldaNia.Geometry.PointD anchor, out zaldaNia.Geometry.PointD
      direction) {
            dxfu.kx5y cursor = path.wxdq();
            if (cursor.Cx5o()) {
                double endX = cursor.sx5q();
                double endY = cursor.sx5N();
                double[] coordinates = new double[6];
                // The element type is read before stepping, so each loop pass pairs the element
                // read last with the point reached by mx55.
                Ex5H segmentType = cursor.GetCurrent(coordinates);
                while (cursor.mx55()) {
                    double x = cursor.sx5q();
                    double y = cursor.sx5N();
                    if (segmentType == Ex5H.CubicTo) {
                        dxfu segment = new dxfu(2);
                        // The point reached by mx55 starts the rebuilt cubic, whose six values
                        // were read from the element before the step.
                        segment.Ixd0(x, y);
                        segment.kxd9(coordinates[0], coordinates[1], coordinates[2], coordinates[3], coordinates[4], coordinates[5]);
                        if (TryGetTargetAnchor(segment.PxdZ(1.0), arrow, out anchor, out direction))
                            return true;
                    } else {
                        // Example: end (10,0) and point (0,0) give direction (1,0) and anchor (10
                        // + arrow.Length, 0).
                        double dx = endX - x;
                        double dy = endY - y;
                        double length = System.Math.Sqrt(dx * dx + dy * dy);
                        if (length > 0.0) {
                            dx /= length;
                            dy /= length;
                            anchor = new zaldaNia.Geometry.PointD(endX + dx * arrow.Length, endY + dy * arrow.Length);
                            direction = new zaldaNia.Geometry.PointD(dx, dy);
                            return true;
                        }
                    }
                    // Refreshed after every segment that yields no direction; once a straight
                    // segment is seen with nonzero length the method returns.
                    segmentType = cursor.GetCurrent(coordinates);
                }
            }
            // Reached when the path is empty or no element yields an anchor, such as when every
            // element has zero length.
            anchor = zaldaNia.Geometry.PointD.Origin;
            direction = new zaldaNia.Geometry.PointD(1.0, 0.0);
            return false;
        }
    }
}
