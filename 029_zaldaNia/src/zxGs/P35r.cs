/*
 * Keeps a rectangle and three WPF transforms, each behind a getter and setter, and maps single
 * points through one chosen transform. Each mapper reads its transform at call time, so replacing
 * a transform through its setter changes later results.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
    class P35r : L35L, BxAn, rxOl, VxaX
    {
        private RectD bounds;

        private Transform firstTransform;

        private Transform secondTransform;

        private Transform thirdTransform;

        /// <summary>
        /// The first transform always starts at identity, while the second and third both start
        /// from the same parameter value b052.
        /// </summary>
        internal P35r(BxAn parameter) : base(parameter)
        {
            a(parameter.c05U);
            a(Transform.Identity);
            b(parameter.b052);
            c(parameter.b052);
            base.a(1.0);
        }

        public RectD u05N()
        {
            return bounds;
        }

        public void a(RectD value)
        {
            bounds = value;
        }

        public Transform b05i()
        {
            return firstTransform;
        }

        public void a(Transform value)
        {
            firstTransform = value;
        }

        public Transform b05v()
        {
            return secondTransform;
        }

        public void b(Transform value)
        {
            secondTransform = value;
        }

        public Transform E05H()
        {
            return thirdTransform;
        }

        public void c(Transform value)
        {
            thirdTransform = value;
        }

        /// <summary>
        /// Each mapper converts PointD to a WPF Point, applies one stored transform and converts
        /// back: r05J uses the second, L051 the first and r05k the third.
        /// </summary>
        public PointD r05J(PointD point) => (PointD)b05v().Transform((Point)point);

        public PointD L051(PointD point) => (PointD)b05i().Transform((Point)point);

        public PointD r05k(PointD point) => (PointD)E05H().Transform((Point)point);
    }
}
