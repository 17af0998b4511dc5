/*
 * Adjusts each node's stress by how its direction of movement changes between calls. For each node
 * info it keeps an OscillationData holding the last two movement vectors and the cosine between
 * them. Stress rises while a node keeps moving the same way (positive cosine) and falls when it
 * reverses (negative cosine). One of four factors is used, chosen by the cosine's sign and by
 * whether it agrees in sign with the previous cosine. Entries are only ever added, so data stays
 * for every node seen.
 */
namespace zaldaNia.Algorithms
{
    using System;
    using System.Collections.Generic;

    internal class OscillationStressProvider : IStressProvider
    {
        internal double consistentForwardFactor;
        internal double changingForwardFactor;
        internal double consistentBackwardFactor;
        internal double changingBackwardFactor;
        private IDictionary<object, object> oscillationData;

        /// <summary>
        /// The arguments follow the constructor's order (changingForward, consistentForward,
        /// changingBackward, consistentBackward), so consistent movement changes stress about four
        /// times as fast as changing movement.
        /// </summary>
        internal OscillationStressProvider() : this(0.0099999, 0.0399999, 0.01, 0.04)
        {
        }

        internal OscillationStressProvider(double changingForward, double consistentForward, double changingBackward, double consistentBackward)
        {
            this.oscillationData = new HybridHashMap();
            this.changingBackwardFactor = changingBackward;
            this.consistentForwardFactor = consistentForward;
            this.changingForwardFactor = changingForward;
            this.consistentBackwardFactor = consistentBackward;
        }

        public virtual double GetStress(INodeInfo node, OrganicLayouter layouter)
        {
            // Nodes with inertia 1 always get stress 0, and their data is neither created nor
            // updated.
            if (node.Inertia == 1.0)
            {
                return 0.0;
            }
            double change = this.CalculateStressChange(node);
            double stress = node.Stress + change;
            // The result is clamped to [0, 1]: a stress of 0.99 plus 0.04 gives 1.
            return Math.Max(0.0, Math.Min(stress, 1.0));
        }

        internal virtual double CalculateStressChange(INodeInfo node)
        {
            OscillationStressProvider.OscillationData data = this.GetOscillationData(node);
            // Setting CurrentVector moves the old movement into previousVector and recomputes both
            // cosines, so it must happen once per call, before Dot is read.
            data.CurrentVector = node.Movement;
            double dot = data.Dot;
            // The same sign, or a zero on either side, counts as consistent. With the defaults,
            // cosines 0.5 then 0.5 add 0.0399999 × 0.5 ≈ 0.02, while 0.5 then −0.5 subtract 0.01 ×
            // 0.5 = 0.005.
            if ((data.PreviousDot * dot) >= 0.0)
            {
                if (dot > 0.0)
                {
                    return (this.consistentForwardFactor * dot);
                }
                return (this.consistentBackwardFactor * dot);
            }
            if (dot > 0.0)
            {
                return (this.changingForwardFactor * dot);
            }
            return (this.changingBackwardFactor * dot);
        }

        internal virtual OscillationStressProvider.OscillationData GetOscillationData(INodeInfo node)
        {
            // Keyed by the INodeInfo object itself; a missing entry is created on first access.
            OscillationStressProvider.OscillationData data = (OscillationStressProvider.OscillationData) this.oscillationData[node];
            if (data == null)
            {
                data = new OscillationStressProvider.OscillationData();
                this.oscillationData[node] = data;
            }
            return data;
        }

        internal class OscillationData
        {
            private IMutableVector3D currentVector;
            private IMutableVector3D previousVector;
            private double dot;
            private double previousDot;

            public virtual double PreviousCosine
            {
                get
                {
                    return this.previousDot;
                }
            }

            public virtual IVector3D PreviousVector
            {
                get
                {
                    return this.previousVector;
                }
            }

            public virtual IVector3D CurrentVector
            {
                get
                {
                    return this.currentVector;
                }
                set
                {
                    // The components are copied, so the caller's vector is not kept and the two
                    // stored vectors are reused across calls.
                    this.previousVector.X = this.currentVector.X;
                    this.previousVector.Y = this.currentVector.Y;
                    this.previousVector.Z = this.currentVector.Z;
                    this.currentVector.X = value.X;
                    this.currentVector.Y = value.Y;
                    this.currentVector.Z = value.Z;
                    this.CalculateDot();
                }
            }

            private void CalculateDot()
            {
                this.previousDot = this.dot;
                double currentLength = this.currentVector.GetLength();
                double previousLength = this.previousVector.GetLength();
                // When either vector has zero length the cosine is 0; on a node's first call
                // previousVector is still zero, so its first stress change is 0.
                if (currentLength == 0.0 || previousLength == 0.0)
                {
                    this.dot = 0.0;
                    return;
                }
                // The cosine of the angle between consecutive movements, between −1 and 1.
                this.dot = ((((this.currentVector.X * this.previousVector.X) + (this.currentVector.Y * this.previousVector.Y)) + (this.currentVector.Z * this.previousVector.Z)) / (currentLength * previousLength));
            }

            public virtual double Dot
            {
                get
                {
                    return this.dot;
                }
            }

            public virtual double PreviousDot
            {
                get
                {
                    return this.previousDot;
                }
            }

            public OscillationData()
            {
                this.currentVector = new MutableVector3D();
                this.previousVector = new MutableVector3D();
            }
        }
    }
}
