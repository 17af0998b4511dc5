/*
 * Holds routing settings with preset defaults: segment lengths, a minimum length, slope and
 * distance, three flags, a routing style and a recursive edge style. Every numeric setter throws
 * ArgumentException for values below zero and accepts zero. The routing style rejects null, and
 * the recursive edge style accepts only codes 0 to 2. YjbH builds a new settings object by sending
 * each current value through its matching setter.
 */
namespace qAP9 {
    public class ula6 {
        /// <summary>
        /// Set to the orthogonal style by the constructor; the property setter keeps it non-null.
        /// </summary>
        private UlwE routingStyle;
        private bool firstOption;
        private bool secondOption;
        /// <summary>
        /// Stored as the integer code of an Llaf; YYOi returns the default 0 until TYOM sets
        /// another code.
        /// </summary>
        private int recursiveEdgeStyle;
        private bool thirdOption;
        /// <summary>
        /// Defaults used until the matching setters run: first segment 10, last segment 15, overall
        /// minimum 20, per segment 20, slope 0.2 and distance 10.
        /// </summary>
        private double minimumFirstSegmentLength = 10d;
        private double minimumLastSegmentLength = 15d;
        private double minimumLength = 20d;
        private double minimumSegmentLength = 20d;
        private double minimumSlope = 0.2;
        private double minimumDistance = 10d;

        public ula6() {
            routingStyle = new UlwE(alDJ.Orthogonal, false);
        }

        public virtual double ljNy() {
            return minimumFirstSegmentLength;
        }

        public virtual void OjNS(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Minimum first segment length must be non-negative: " + value.ToString());
            }
            minimumFirstSegmentLength = value;
        }

        public virtual double ajN4() {
            return minimumLastSegmentLength;
        }

        public virtual void IjNQ(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Minimum last segment length must be non-negative: " + value.ToString());
            }
            minimumLastSegmentLength = value;
        }

        public virtual double kjzU() {
            return minimumLength;
        }

        public virtual void VjzF(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Minimum length must be non-negative: " + value.ToString());
            }
            minimumLength = value;
        }

        public virtual double bYHC() {
            return minimumDistance;
        }

        public virtual void aYHr(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Minimum distance must be non-negative: " + value.ToString());
            }
            minimumDistance = value;
        }

        public virtual double Ojyq() {
            return minimumSlope;
        }

        /// <summary>
        /// A slope of exactly 0 is allowed.
        /// </summary>
        public virtual void Gjyl(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Negative minimum slope: " + value.ToString());
            }
            minimumSlope = value;
        }

        public virtual bool UYOT() {
            return firstOption;
        }

        public virtual void eYO0(bool value) {
            firstOption = value;
        }

        public virtual bool uYOv() {
            return secondOption;
        }

        public virtual void cYOB(bool value) {
            secondOption = value;
        }

        [NotNull]
        public virtual UlwE zj7c {
            get {
                return routingStyle;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentException("Routing style must not be null");
                }
                routingStyle = value;
            }
        }

        public virtual double kYOe() {
            return minimumSegmentLength;
        }

        public virtual void OYO2(double value) {
            if (value < 0d) {
                throw new System.ArgumentException("Minimum length must be non-negative: " + value.ToString());
            }
            minimumSegmentLength = value;
        }

        [NotNull]
        public virtual ula6 YjbH() {
            // Each value goes back through its setter, so the same range checks run on the copy;
            // the source already passed them, so none should throw. A setting added to the class
            // needs its own line here, or the copy keeps that setting's default.
            ula6 copy = new ula6() {zj7c = zj7c};
            copy.aYHr(bYHC());
            copy.VjzF(kjzU());
            copy.Gjyl(Ojyq());
            copy.OYO2(kYOe());
            copy.OjNS(ljNy());
            copy.IjNQ(ajN4());
            copy.eYO0(UYOT());
            copy.cYOB(uYOv());
            copy.TYOM(YYOi());
            copy.oj7T(xj7F());
            return copy;
        }

        public virtual Llaf YYOi() {
            return (Llaf)recursiveEdgeStyle;
        }

        public virtual void TYOM(Llaf value) {
            int style = (int)value;
            // Casting to uint folds both bounds into one test: -1 becomes 4294967295 and fails, as
            // does 3, while 0, 1 and 2 are stored.
            if ((uint)style <= 2u) {
                recursiveEdgeStyle = (int)value;
                return;
            }
            throw new System.ArgumentException("Unknown recursive edge style: " + ((int)value).ToString());
        }

        public virtual bool xj7F() {
            return thirdOption;
        }

        public virtual void oj7T(bool value) {
            thirdOption = value;
        }
    }
}
