namespace qAP9
{
    /// <summary>
    /// Point class to be exactly represented.
    /// </summary>
    ///
    /// <remarks>
    /// The point is stored in homogeneous coordinates (x / w, y / w) together with
    /// double approximations of its components.
    /// </remarks>
    internal class kVu8
    {
        [NotNull]
        private readonly qVjf exactX;

        [NotNull]
        private readonly qVjf exactY;

        [NotNull]
        private readonly qVjf exactW;

        private readonly double approximateX;

        private readonly double approximateY;

        private readonly double approximateW;

        /// <summary>
        /// Constructs a new point.
        /// </summary>
        ///
        /// <remarks>
        /// If the divisor is not positive, all components are stored negated.
        /// </remarks>
        /// <param name="x">The exact value of the x component of this point</param>
        /// <param name="y">The exact value of the y component of this point</param>
        /// <param name="w">The value for the divisor in the points x- and y-components</param>
        public kVu8([NotNull] qVjf x, [NotNull] qVjf y, [NotNull] qVjf w)
        {
            if (w.Ij5T() > 0)
            {
                exactX = x;
                exactY = y;
                exactW = w;
            }
            else
            {
                exactX = x.Sj50();
                exactY = y.Sj50();
                exactW = w.Sj50();
            }
            approximateX = exactX.JuAY();
            approximateY = exactY.JuAY();
            approximateW = exactW.JuAY();
        }

        /// <summary>
        /// Returns the exact dividend of the x component.
        /// </summary>
        ///
        /// <returns>The dividend of the x component of this point.</returns>
        public qVjf a()
        {
            return exactX;
        }

        /// <summary>
        /// Returns the exact dividend of the y component.
        /// </summary>
        ///
        /// <returns>The dividend of the y component of this point.</returns>
        public qVjf b()
        {
            return exactY;
        }

        /// <summary>
        /// Returns the exact divisor for both the x and the y component.
        /// </summary>
        ///
        /// <returns>The divisor for this point's components.</returns>
        public qVjf c()
        {
            return exactW;
        }

        /// <summary>
        /// Returns the dividend of the x component transformed to a double value.
        /// </summary>
        ///
        /// <returns>The dividend of the x component transformed to a double</returns>
        public double d()
        {
            return approximateX;
        }

        /// <summary>
        /// Returns the dividend of the y component transformed to a double value.
        /// </summary>
        ///
        /// <returns>The dividend of the y component transformed to a double</returns>
        public double e()
        {
            return approximateY;
        }

        /// <summary>
        /// Returns the divisor of both the x and the y component transformed to a double value.
        /// </summary>
        ///
        /// <returns>The divisor of the x and the y component transformed to a double</returns>
        public double f()
        {
            return approximateW;
        }

        public sealed override bool Equals([CanBeNull] object o)
        {
            if (o == this)
                return true;
            if (!(o is kVu8))
                return false;
            kVu8 p = (kVu8)o;
            int zero_x = exactX.Bj5F(p.c()).Aj56(p.a().Bj5F(exactW));
            int zero_y = exactY.Bj5F(p.c()).Aj56(p.b().Bj5F(exactW));
            if (zero_x != 0 || zero_y != 0)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Equal points may use differently scaled components, so the hash must not depend on them.
            return 0;
        }

        [NotNull]
        public override string ToString()
        {
            return "X: " + exactX + " Y: " + exactY + " W: " + exactW;
        }
    }
}
