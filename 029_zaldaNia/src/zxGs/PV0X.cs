/*
 * Descriptor that ignores the user object: it supplies a new fx2C creator on each call and the
 * fixed kxT5.QxT9, B375.p379 and Vxka.Yxkf handlers.
 */
using System.Windows;
using zaldaNia.Geometry;

namespace zxGs
{
    internal sealed class   PV0X : TV0D
    {
        public mx2Q GetVisualCreator(object userObject)
        {
            return new fx2C();
        }

        /// <summary>
        /// Never reports the canvas object as needing an update, whatever its Dirty flag says.
        /// </summary>
        public bool E06I(rxOl context, DV0m canvasObject)
        {
            return false;
        }

        public Lx1I GetBoundsProvider(object userObject)
        {
            return kxT5.QxT9;
        }

        public v3CP GetVisibilityTestable(object userObject)
        {
            return B375.p379;
        }

        public ix1k GetHitTestable(object userObject)
        {
            return Vxka.Yxkf;
        }
    }
}
