/*
 * Mutable snap state: a location plus nx2X flags that record which axes have been snapped. dVOB
 * and xVOb each replace one coordinate and add that axis's flag to any already set. HVOR replaces
 * the whole location and sets Both outright.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Geometry;

namespace zxGs
{
    public sealed class VVOM
    {
        /// <summary>
        /// No axis is flagged unless a snap type is given.
        /// </summary>
        public VVOM(PointD location, nx2X snapType = nx2X.None)
        {
            this.location = location;
            this.VVOj(snapType);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public nx2X KVOK()
        {
            return this.snapType;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void VVOj(nx2X value)
        {
            this.snapType = value;
        }

        public PointD Location
        {
            get
            {
                return this.location;
            }
        }

        public override string ToString()
        {
            return string.Format("Location: {0}, SnapType: {1}", this.Location, this.KVOK());
        }

        /// <summary>
        /// Example: a state at (1, 2) with flag X becomes (1, 5) with flags X | Y after dVOB(5).
        /// </summary>
        public void dVOB(double y)
        {
            this.location = new PointD(this.location.X, y);
            this.VVOj(this.KVOK() | nx2X.Y);
        }

        public void xVOb(double x)
        {
            this.location = new PointD(x, this.location.Y);
            this.VVOj(this.KVOK() | nx2X.X);
        }

        public void HVOR(PointD location)
        {
            this.location = location;
            this.VVOj(nx2X.Both);
        }

        private PointD location;

        private nx2X snapType;
    }
}
