/*
 * Places an edge label beside the middle of its owning edge, at distance from the edge, with an up
 * vector set from a rotation angle. R0LH builds the label geometry. When the renderer's O04Q gives
 * 2 or more, it walks the path's LineTo segments to the one that reaches half of bxdA; otherwise
 * it asks the renderer for the point at 0.5. PlaceAnchor then turns that point and direction into
 * an anchor, and a width and height of -1 mark geometry that could not be placed. The single
 * DefaultParameter refers back to this model.
 */
namespace zxGs {
    internal class N3TJ : Rxs3, VxaX {
        private double distance;
        private double upX;
        private double angle;
        private readonly Tx8L defaultParameter;
        /// <summary>
        /// Up starts as (0, -1), which matches (-sin 0, -cos 0) for the initial angle of 0.
        /// </summary>
        private double upY = -1d;
        public N3TJ() {
            defaultParameter = new N3TJ.DefaultParameter(this);
        }
        public void a(double c) {
            // Up is recomputed only when the angle changes; for an angle of π/2, up becomes (-1,
            // 0).
            if (c != angle) {
                upX = -System.Math.Sin(c);
                upY = -System.Math.Cos(c);
                angle = c;
            }
        }
        public double a() {
            return distance;
        }
        public void b(double c) {
            distance = c;
        }
        public qxot R0LH(sxyv c, Tx8L d) {
            m3lT e = new m3lT(0d, 0d, 10d, 10d, 0d, -1d);
            txO9 owner = (txO9)c.Owner;
            if (owner == null) {
                e.Width = -1d;
                e.Height = -1d;
                return e;
            }
            
            zaldaNia.Geometry.SizeD size = c.PreferredSize;
            e.Width = size.Width;
            e.Height = size.Height;
            e.P0LQ(upX, upY);
            
            Rxmh renderer = owner.Style.Renderer.d040(owner, owner.Style);
            if (renderer.O04Q() >= 2) {
                dxfu path = renderer.qSpo();
                if (path == null) {
                    e.Width = -1d;
                    e.Height = -1d;
                    return e;
                }
                path = path.PxdZ(2d);
                double remaining = path.bxdA() * 0.5;
                var enumerator = path.wxdq();
                double[] points = new double[6];
                double lastX = 0, lastY = 0;
                
                while (enumerator.Ox5l()) {
                    var segment = enumerator.GetCurrent(points);
                    if (segment == Ex5H.MoveTo) {
                        lastX = points[0];
                        lastY = points[1];
                    } else if (segment == Ex5H.LineTo) {
                        double currentX = points[0];
                        double currentY = points[1];
                        double dx = currentX - lastX;
                        double dy = currentY - lastY;
                        double length = System.Math.Sqrt(dx * dx + dy * dy);
                        
                        // Snaps the position to one of three points on the segment: a ratio above
                        // 0.8 gives 0.8, below 0.2 gives 0.2, and anything else gives the
                        // midpoint. For example, 3 remaining on a segment of length 10 gives 0.3
                        // and so 0.5.
                        if (remaining <= length) {
                            double ratio = remaining / length;
                            if (ratio > 0.8) {
                                ratio = 0.8;
                            } else if (ratio < 0.2) {
                                ratio = 0.2;
                            } else {
                                ratio = 0.5;
                            }
                            PlaceAnchor(e, distance, lastX + dx * ratio, lastY + dy * ratio, dx / length, dy / length);
                            return e;
                        }
                        // The segment ends before the target, so its length is used up and the
                        // walk continues from its end.
                        remaining -= length;
                        lastX = currentX;
                        lastY = currentY;
                    }
                }
            } else {
                System.Nullable<p3Ts> middlePoint = renderer.u049(0.5);
                if (middlePoint.HasValue) {
                    zaldaNia.Geometry.PointD point = middlePoint.Value.Point;
                    zaldaNia.Geometry.PointD direction = middlePoint.Value.W3TF().Normalized;
                    PlaceAnchor(e, distance, point.X, point.Y, direction.X, direction.Y);
                    return e;
                }
            }
            
            // Reached when the walk finds no LineTo far enough along, or when the renderer gives
            // no middle point.
            e.Width = e.Height = -1d;
            return e;
        }
        /// <summary>
        /// Rotates into a frame where the unit direction becomes (0, 1), so the offset is applied
        /// along x, across the segment; the transposed matrix rotates back at the end. A zero
        /// direction is treated as (1, 0), and for a direction with negative x the distance
        /// switches sides.
        /// </summary>
        private static void PlaceAnchor(m3lT geometry, double labelDistance, double x, double y, double dirX, double dirY) {
            if (dirX == 0d && dirY == 0d) {
                dirX = 1d;
            }
            
            double offset = dirX < 0d ? -labelDistance : labelDistance;
            
            double m11 = dirY;
            double m12 = -dirX;
            double m21 = -m12;
            double m22 = m11;
            double rotatedX = x * m11 + y * m12;
            double rotatedY = x * m21 + y * m22;
            
            double labelUpX = geometry.UpX;
            double labelUpY = geometry.UpY;
            double rotatedUpX = labelUpX * m11 + labelUpY * m12;
            double rotatedUpY = labelUpX * m21 + labelUpY * m22;
            
            double halfWidth = geometry.Width * 0.5;
            double halfHeight = geometry.Height * 0.5;
            
            double anchorX;
            if (offset == 0d) {
                anchorX = rotatedX;
            } else {
                // Half the rotated label's extent across the segment, so its near side sits offset
                // away from the line. With direction (1, 0) and up (0, -1), rotatedUp is (1, 0)
                // and extent equals halfHeight.
                double extent = System.Math.Abs(rotatedUpX) * halfHeight + System.Math.Abs(rotatedUpY) * halfWidth;
                if (offset > 0d) {
                    anchorX = rotatedX + offset + extent;
                } else {
                    anchorX = rotatedX + offset - extent;
                }
            }
            double anchorY = rotatedY;
            
            // Moves from the label centre to its anchor corner: half the height back along up and
            // half the width back along (-upY, upX).
            anchorY -= halfHeight * rotatedUpY;
            anchorX -= halfHeight * rotatedUpX;
            anchorX -= halfWidth * -rotatedUpY;
            anchorY -= halfWidth * rotatedUpX;
            
            geometry.AnchorX = anchorX * m11 + anchorY * m21;
            geometry.AnchorY = anchorX * m12 + anchorY * m22;
        }
        public Tx8L V0LJ() {
            return defaultParameter;
        }
        public virtual VxaX GetContext(sxyv c, Tx8L d) {
            return hx8r.ix82;
        }
        public object Lookup(System.Type c) {
            return null;
        }
        private sealed class DefaultParameter : Tx8L, System.ICloneable {
            private readonly N3TJ model;
            public DefaultParameter(N3TJ c) {
                model = c;
            }
            public Rxs3 G0Lv() {
                return model;
            }
            public bool S0L2(sxyv c) {
                return c.Owner is txO9;
            }
            /// <summary>
            /// Returns itself, so every clone is the one instance bound to this model.
            /// </summary>
            public object Clone() {
                return this;
            }
        }
    }
}
