/*
 * An orthogonal snap line that also keeps a jxy3 point, given at construction and exposed
 * read-only through Point. Its two constructors match those of OrthogonalSnapLine, so the form
 * without from and to spans an unbounded range along its axis.
 */
using System.Windows;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    public class wV7B : OrthogonalSnapLine
    {
        public wV7B([Fxfb] jxy3 point, eVO7 orientation, fV7G snapType, [Fxfb] ResourceKey resourceKey, PointD coordinates, [CanBeNull] object tag, double weight) : base(orientation, snapType, resourceKey, coordinates, tag, weight)
        {
            this.point = point;
        }

        public wV7B([Fxfb] jxy3 point, eVO7 orientation, fV7G snapType, [Fxfb] ResourceKey resourceKey, PointD coordinates, double from, double to, [CanBeNull] object tag, double weight) : base(orientation, snapType, resourceKey, coordinates, from, to, tag, weight)
        {
            this.point = point;
        }

        [Fxfb]
        public jxy3 Point
        {
            get
            {
                return this.point;
            }
        }

        private readonly jxy3 point;
    }
}
