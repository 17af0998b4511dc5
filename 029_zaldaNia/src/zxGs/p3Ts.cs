/*
 * Immutable pair of a point and a direction, as returned by a renderer's u049; N3TJ normalizes the
 * direction it reads through W3TF.
 */
namespace zxGs {
    public struct p3Ts {
        private readonly zaldaNia.Geometry.PointD point;
        private readonly zaldaNia.Geometry.PointD direction;
        public p3Ts(zaldaNia.Geometry.PointD a, zaldaNia.Geometry.PointD c) {
            point = a;
            direction = c;
        }
        public zaldaNia.Geometry.PointD Point {
            get {
                return point;
            }
        }
        public zaldaNia.Geometry.PointD W3TF() {
            return direction;
        }
    }
}
