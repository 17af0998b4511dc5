/*
 * A snap line that is either vertical or horizontal, built on SnapLine by turning one coordinate
 * pair and a from/to range into the two end points the base class expects. For a vertical line the
 * range runs along Y at coordinates.X; any other orientation makes it run along X at
 * coordinates.Y. GetFromCoordinate and GetToCoordinate read that range back along the line's own
 * axis.
 */
using zaldaNia.Geometry;

namespace zaldaNia.Controls.Input
{
    [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class OrthogonalSnapLine : SnapLine
    {
        /// <summary>
        /// Without an explicit range the line spans from negative to positive infinity along its
        /// axis.
        /// </summary>
        public OrthogonalSnapLine(zxGs.eVO7 orientation, zxGs.fV7G snapType, [global::zxGs.Fxfb] global::System.Windows.ResourceKey resourceKey, PointD coordinates, [global::zxGs.CanBeNull] object tag, double weight) : this(orientation, snapType, resourceKey, coordinates, double.NegativeInfinity, double.PositiveInfinity, tag, weight)
        {
        }

        /// <summary>
        /// Example: vertical, coordinates (5, 3), from 0, to 10 gives ends (5, 0) and (5, 10);
        /// horizontal gives (0, 3) and (10, 3).
        /// </summary>
        public OrthogonalSnapLine(zxGs.eVO7 orientation, zxGs.fV7G snapType, [global::zxGs.Fxfb] global::System.Windows.ResourceKey resourceKey, PointD coordinates, double from, double to, [global::zxGs.CanBeNull] object tag, double weight) : base(snapType, resourceKey, coordinates, (orientation == zxGs.eVO7.Vertical) ? new PointD(coordinates.X, from) : new PointD(from, coordinates.Y), (orientation == zxGs.eVO7.Vertical) ? new PointD(coordinates.X, to) : new PointD(to, coordinates.Y), tag, weight)
        {
            this.orientation = orientation;
        }

        public zxGs.eVO7 Orientation
        {
            get
            {
                return this.orientation;
            }
        }

        /// <summary>
        /// Returns From.Y for a vertical line and From.X otherwise, which is the from value given
        /// to the constructor.
        /// </summary>
        internal double GetFromCoordinate()
        {
            if (this.Orientation != zxGs.eVO7.Vertical)
            {
                return base.From.X;
            }
            return base.From.Y;
        }

        internal double GetToCoordinate()
        {
            if (this.Orientation != zxGs.eVO7.Vertical)
            {
                return base.To.X;
            }
            return base.To.Y;
        }

        private readonly zxGs.eVO7 orientation;
    }
}
