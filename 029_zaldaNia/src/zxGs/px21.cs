/*
 * Static factories that each build one concrete type and return it only as Ix2O, passing their
 * arguments straight through. Callers depend only on the interface, never on the concrete classes.
 */
using System.Collections.Generic;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.ViewLayers;
using zaldaNia.Input;
using zaldaNia.Utils;

namespace zxGs
{
    public static class px21
    {
        [Fxfb]
        public static Ix2O Fx2k(PointD location, double weight, [CanBeNull] object tag, [Fxfb] mx2Q visualCreator, nx2X snapType)
        {
            return new vVUd(location, weight, tag, visualCreator, snapType);
        }

        /// <summary>
        /// When no snapType is given, the nx2X value cast from 3 is used. A null tag, snapLine or
        /// movedObject is passed on unchanged.
        /// </summary>
        [Fxfb]
        public static Ix2O ex2A(double weight, PointD delta, [CanBeNull] object tag, [CanBeNull] SnapLine snapLine, PointD snapPoint, [CanBeNull] object movedObject, nx2X snapType = (nx2X)3)
        {
            return new dVOy(weight, delta, tag, snapLine, snapPoint, movedObject, snapType);
        }

        /// <summary>
        /// equalWidth picks the axis and the snap-line key together: true gives eVO7.Y with
        /// SnapLineEqualWidthKey, and false gives eVO7.X with SnapLineEqualHeightKey.
        /// </summary>
        [Fxfb]
        public static Ix2O rx2T(double weight, PointD delta, [CanBeNull] object tag, [Fxfb] IEnumerable<GxoV> rectangles, double size, bool equalWidth) {
            return new pVOH(weight, delta, tag, rectangles, size, equalWidth ? eVO7.Y : eVO7.X, equalWidth ? SnapLine.SnapLineEqualWidthKey : SnapLine.SnapLineEqualHeightKey);
        }

        [Fxfb]
        public static Ix2O Gx2p([Fxfb] Tx8L layoutParameter, double weight, PointD delta, [CanBeNull] object tag, [CanBeNull] SnapLine snapLine, PointD snapPoint, [CanBeNull] object movedObject)
        {
            return new jVOd(layoutParameter, weight, delta, tag, snapLine, snapPoint, movedObject);
        }
    }
}
