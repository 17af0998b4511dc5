/*
 * Holds edge-routing settings: minimum first and last segment lengths, minimum edge-to-edge and
 * node-to-edge distances, two boolean flags, a curve u-turn symmetry, and source and target curve
 * connection styles. Each checked setter throws ArgumentException on bad input before assigning,
 * so the old value stays. YjbH builds a copy by passing each getter's value through the matching
 * setter.
 */
namespace qAP9
{
    public class nl08
    {
        private bool firstFlag;
        private bool secondFlag;
        private double curveUTurnSymmetry;
        private sbyte sourceCurveConnectionStyle;
        private sbyte targetCurveConnectionStyle;
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double ljNy()
        {
            return minimumFirstSegmentLength;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void OjNS(double a)
        {
            // Zero is allowed; only negative lengths are refused.
            if (a < 0d) {
                throw new System.ArgumentException("Minimum first segment length must be non-negative: " + a);
            }
            minimumFirstSegmentLength = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double ajN4()
        {
            return minimumLastSegmentLength;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void IjNQ(double a)
        {
            // The same non-negative rule as the first-segment setter applies to the last segment.
            if (a < 0d) {
                throw new System.ArgumentException("Minimum last segment length must be non-negative: " + a);
            }
            minimumLastSegmentLength = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double KjNz()
        {
            return minimumEdgeToEdgeDistance;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void wj7H(double a)
        {
            // Both distance setters accept zero and refuse only negative values.
            if (a < 0d) {
                throw new System.ArgumentException("Minimum edge to edge distance must be non-negative: " + a);
            }
            minimumEdgeToEdgeDistance = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double Ojky()
        {
            return minimumNodeToEdgeDistance;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void ijkS(double a)
        {
            if (a < 0d) {
                throw new System.ArgumentException("Minimum node to edge distance must be non-negative: " + a);
            }
            minimumNodeToEdgeDistance = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Wj7u()
        {
            return firstFlag;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Rj73(bool a)
        {
            firstFlag = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Aj7O()
        {
            return secondFlag;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void aj71(bool a)
        {
            secondFlag = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double wj7m()
        {
            return curveUTurnSymmetry;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void ij7p(double a)
        {
            // The accepted range is 0 to 1 inclusive, checked at both ends.
            if (a < 0d) {
                throw new System.ArgumentException("Curve u-turn symmetry must not be negative");
            }
            if (a > 1d) {
                throw new System.ArgumentException("Curve u-turn symmetry has to be less or equal to one");
            }
            curveUTurnSymmetry = a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual hqQR Fj7E()
        {
            return (hqQR)sourceCurveConnectionStyle;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void aj7e(hqQR a)
        {
            // Only KeepPort and Organic are accepted. Any other value, including a number cast to
            // hqQR, throws.
            if (a != hqQR.KeepPort && a != hqQR.Organic) {
                throw new System.ArgumentException("Unknown curve connection style: " + a);
            }
            sourceCurveConnectionStyle = (sbyte)a;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual hqQR Tj72()
        {
            return (hqQR)targetCurveConnectionStyle;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void lj7b(hqQR a)
        {
            // The target style follows the same two-value rule as the source style.
            if (a != hqQR.KeepPort && a != hqQR.Organic) {
                throw new System.ArgumentException("Unknown curve connection style: " + a);
            }
            targetCurveConnectionStyle = (sbyte)a;
        }
        /// <summary>
        /// Because the values pass through the setters, the copy is validated like direct calls.
        /// All fields are value types, so the copy shares no state with this instance.
        /// </summary>
        [NotNull]
        public virtual nl08 YjbH()
        {
            nl08 copy = new nl08();
            copy.OjNS(ljNy());
            copy.IjNQ(ajN4());
            copy.wj7H(KjNz());
            copy.ijkS(Ojky());
            copy.Rj73(Wj7u());
            copy.aj71(Aj7O());
            copy.ij7p(wj7m());
            copy.aj7e(Fj7E());
            copy.lj7b(Tj72());
            return copy;
        }
        /// <summary>
        /// Defaults are 5, 15, 3 and 10. These initializers run before the constructor body even
        /// though they are declared after the methods.
        /// </summary>
        private double minimumFirstSegmentLength = 5d;
        private double minimumLastSegmentLength = 15d;
        private double minimumEdgeToEdgeDistance = 3d;
        private double minimumNodeToEdgeDistance = 10d;
        public nl08() { }
    }
}
