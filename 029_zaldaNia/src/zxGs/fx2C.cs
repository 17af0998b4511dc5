/*
 * fx2C is a visual creator whose CreateVisual and UpdateVisual both return null; its single shared
 * instance is Ex2q. Ix2O is an abstract result that carries a weight and a tag and orders by
 * weight. Its Snap does nothing and its IsSnapped returns false unless a subclass overrides them.
 * dx2v supplies a default instance whose visual creator is fx2C.Ex2q.
 */
using System;
using System.Windows.Media;
using zaldaNia.Geometry;
namespace zxGs
{
    public sealed class fx2C : mx2Q
    {
        public Visual CreateVisual(BxAn context)
        {
            return null;
        }

        public Visual UpdateVisual(BxAn context, Visual oldVisual)
        {
            return null;
        }

        [Fxfb]
        public static readonly mx2Q Ex2q = new fx2C();
    }
    public abstract class Ix2O : IComparable<Ix2O>
    {
        /// <summary>
        /// Built on the first read of dx2v and reused after that.
        /// </summary>
        private static Ix2O defaultInstance;
        /// <summary>
        /// Stays 0 unless a subclass calls nx2U.
        /// </summary>
        private double weight;
        private object tag;
        [Fxfb]
        public abstract mx2Q GetVisualCreator();

        public double Ax27() => weight;

        protected void nx2U(double value)
        {
            weight = value;
        }

        [CanBeNull]
        public object Tag
        {
            get => tag;
            protected set => tag = value;
        }

        [Fxfb]
        public static Ix2O dx2v
        {
            get => defaultInstance ?? (defaultInstance = new DefaultResult());
        }

        int IComparable<Ix2O>.CompareTo(Ix2O other)
        {
            // The comparison uses only Ax27, so two results with equal weight compare as 0. other
            // must not be null.
            return Ax27().CompareTo(other.Ax27());
        }

        public virtual void Snap(zaldaNia.Geometry.PointD location, [Fxfb] VVOM currentSnapState)
        {
        }

        /// <summary>
        /// By default no location counts as snapped.
        /// </summary>
        public virtual bool IsSnapped(zaldaNia.Geometry.PointD location, [Fxfb] VVOM finalSnapState)
        {
            return false;
        }

        protected Ix2O()
        {
        }
        private sealed class DefaultResult : Ix2O
        {
            public override mx2Q GetVisualCreator() => fx2C.Ex2q;
        }
    }
}
