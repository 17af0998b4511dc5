/*
 * Wraps another PenaltySettings object and overrides single penalties. Each of the 21 penalty
 * kinds has its own value and flag: the setter stores the value and raises the flag, and the
 * getter returns the stored value once the flag is up, otherwise it asks the fallback at the time
 * of the call. Unset entries therefore follow later changes to the fallback, while set ones stay
 * fixed, because no member lowers a flag again. CreateCopy builds a new overlay over the same
 * fallback and carries over which entries are set.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class PenaltySettingsOverlay : PenaltySettings
    {
        /// <summary>
        /// Shared by reference with every copy made through CreateInstance. It is not checked for
        /// null, and a null fallback fails only when an unset penalty is read.
        /// </summary>
        private PenaltySettings fallback;

        /// <summary>
        /// Each numbered value and flag belongs to one getter and setter pair, numbered in the
        /// order the accessors appear below, from edge length (1) to group node crossing (21).
        /// </summary>
        private double value1;
        /// <summary>
        /// The flag tells a value that was never set apart from one set to 0, which the default
        /// double value alone could not show.
        /// </summary>
        private bool isSet1;

        private double value2;
        private bool isSet2;

        private double value3;
        private bool isSet3;

        private double value4;
        private bool isSet4;

        private double value5;
        private bool isSet5;

        private double value6;
        private bool isSet6;

        private double value7;
        private bool isSet7;

        private double value8;
        private bool isSet8;

        private double value9;
        private bool isSet9;

        private double value10;
        private bool isSet10;

        private double value11;
        private bool isSet11;

        private double value12;
        private bool isSet12;

        private double value13;
        private bool isSet13;

        private double value14;
        private bool isSet14;

        private double value15;
        private bool isSet15;

        private double value16;
        private bool isSet16;

        private double value17;
        private bool isSet17;

        private double value18;
        private bool isSet18;

        private double value19;
        private bool isSet19;

        private double value20;
        private bool isSet20;

        private double value21;
        private bool isSet21;

        /// <summary>
        /// Every flag starts false by default, so a new overlay answers every getter from the
        /// fallback.
        /// </summary>
        public PenaltySettingsOverlay(PenaltySettings fallback)
        {
            this.fallback = fallback;
        }

        /// <summary>
        /// For example, after SetEdgeLengthPenalty(0) this returns 0 even if the fallback would
        /// give 5.
        /// </summary>
        public override double GetEdgeLengthPenalty()
        {
            if (!this.isSet1)
                return this.fallback.GetEdgeLengthPenalty();
            return this.value1;
        }

        /// <summary>
        /// Any double is stored as given, including 0 or negative values, with no range check.
        /// </summary>
        public override void SetEdgeLengthPenalty(double value)
        {
            this.value1 = value;
            this.isSet1 = true;
        }

        /// <summary>
        /// ParallelEdgeCost multiplies the bend penalty from its settings object by 2.5, so when
        /// that object is an overlay, this result feeds that cost.
        /// </summary>
        public override double GetBendPenalty()
        {
            if (!this.isSet2)
                return this.fallback.GetBendPenalty();
            return this.value2;
        }

        public override void SetBendPenalty(double value)
        {
            this.value2 = value;
            this.isSet2 = true;
        }

        public override double GetEdgeCrossingPenalty()
        {
            if (!this.isSet3)
                return this.fallback.GetEdgeCrossingPenalty();
            return this.value3;
        }

        public override void SetEdgeCrossingPenalty(double value)
        {
            this.value3 = value;
            this.isSet3 = true;
        }

        public override double GetNodeLabelCrossingPenalty()
        {
            if (!this.isSet4)
                return this.fallback.GetNodeLabelCrossingPenalty();
            return this.value4;
        }

        public override void SetNodeLabelCrossingPenalty(double value)
        {
            this.value4 = value;
            this.isSet4 = true;
        }

        public override double GetEdgeLabelCrossingPenalty()
        {
            if (!this.isSet5)
                return this.fallback.GetEdgeLabelCrossingPenalty();
            return this.value5;
        }

        public override void SetEdgeLabelCrossingPenalty(double value)
        {
            this.value5 = value;
            this.isSet5 = true;
        }

        public override double GetMinimumNodeToEdgeDistancePenalty()
        {
            if (!this.isSet6)
                return this.fallback.GetMinimumNodeToEdgeDistancePenalty();
            return this.value6;
        }

        public override void SetMinimumNodeToEdgeDistancePenalty(double value)
        {
            this.value6 = value;
            this.isSet6 = true;
        }

        public override double GetMinimumGroupNodeToEdgeDistancePenalty()
        {
            if (!this.isSet7)
                return this.fallback.GetMinimumGroupNodeToEdgeDistancePenalty();
            return this.value7;
        }

        public override void SetMinimumGroupNodeToEdgeDistancePenalty(double value)
        {
            this.value7 = value;
            this.isSet7 = true;
        }

        /// <summary>
        /// ParallelEdgeCost.cjNi returns this penalty from its settings object when all of its
        /// conditions hold.
        /// </summary>
        public override double GetMinimumFirstSegmentLengthPenalty()
        {
            if (!this.isSet8)
                return this.fallback.GetMinimumFirstSegmentLengthPenalty();
            return this.value8;
        }

        public override void SetMinimumFirstSegmentLengthPenalty(double value)
        {
            this.value8 = value;
            this.isSet8 = true;
        }

        public override double GetMinimumLastSegmentLengthPenalty()
        {
            if (!this.isSet9)
                return this.fallback.GetMinimumLastSegmentLengthPenalty();
            return this.value9;
        }

        public override void SetMinimumLastSegmentLengthPenalty(double value)
        {
            this.value9 = value;
            this.isSet9 = true;
        }

        public override double GetBendsInNodeToEdgeDistancePenalty()
        {
            if (!this.isSet10)
                return this.fallback.GetBendsInNodeToEdgeDistancePenalty();
            return this.value10;
        }

        public override void SetBendsInNodeToEdgeDistancePenalty(double value)
        {
            this.value10 = value;
            this.isSet10 = true;
        }

        public override double GetSelfCrossingPenalty()
        {
            if (!this.isSet11)
                return this.fallback.GetSelfCrossingPenalty();
            return this.value11;
        }

        public override void SetSelfCrossingPenalty(double value)
        {
            this.value11 = value;
            this.isSet11 = true;
        }

        public override double GetMonotonyViolationPenalty()
        {
            if (!this.isSet12)
                return this.fallback.GetMonotonyViolationPenalty();
            return this.value12;
        }

        public override void SetMonotonyViolationPenalty(double value)
        {
            this.value12 = value;
            this.isSet12 = true;
        }

        public override double GetPartitionGridCellReentrancePenalty()
        {
            if (!this.isSet13)
                return this.fallback.GetPartitionGridCellReentrancePenalty();
            return this.value13;
        }

        public override void SetPartitionGridCellReentrancePenalty(double value)
        {
            this.value13 = value;
            this.isSet13 = true;
        }

        public override double GetInvalidEdgeGroupingPenalty()
        {
            if (!this.isSet14)
                return this.fallback.GetInvalidEdgeGroupingPenalty();
            return this.value14;
        }

        public override void SetInvalidEdgeGroupingPenalty(double value)
        {
            this.value14 = value;
            this.isSet14 = true;
        }

        /// <summary>
        /// PartitionDirectionCost reads this penalty in FjNU, and a result of 0 or less switches
        /// that cost off.
        /// </summary>
        public override double GetMinimumNodeCornerDistancePenalty()
        {
            if (!this.isSet15)
                return this.fallback.GetMinimumNodeCornerDistancePenalty();
            return this.value15;
        }

        public override void SetMinimumNodeCornerDistancePenalty(double value)
        {
            this.value15 = value;
            this.isSet15 = true;
        }

        public override double GetPortViolationPenalty()
        {
            if (!this.isSet16)
                return this.fallback.GetPortViolationPenalty();
            return this.value16;
        }

        public override void SetPortViolationPenalty(double value)
        {
            this.value16 = value;
            this.isSet16 = true;
        }

        public override double GetSingleSidePortPenalty()
        {
            if (!this.isSet17)
                return this.fallback.GetSingleSidePortPenalty();
            return this.value17;
        }

        public override void SetSingleSidePortPenalty(double value)
        {
            this.value17 = value;
            this.isSet17 = true;
        }

        public override double GetAdjacentEdgesCrossingPenalty()
        {
            if (!this.isSet18)
                return this.fallback.GetAdjacentEdgesCrossingPenalty();
            return this.value18;
        }

        public override void SetAdjacentEdgesCrossingPenalty(double value)
        {
            this.value18 = value;
            this.isSet18 = true;
        }

        public override double GetGroupNodeCornerDistancePenalty()
        {
            if (!this.isSet19)
                return this.fallback.GetGroupNodeCornerDistancePenalty();
            return this.value19;
        }

        public override void SetGroupNodeCornerDistancePenalty(double value)
        {
            this.value19 = value;
            this.isSet19 = true;
        }

        public override double GetNodeCrossingPenalty()
        {
            if (!this.isSet20)
                return this.fallback.GetNodeCrossingPenalty();
            return this.value20;
        }

        public override void SetNodeCrossingPenalty(double value)
        {
            this.value20 = value;
            this.isSet20 = true;
        }

        /// <summary>
        /// Pair 21 is the last one, and CreateCopy copies flags isSet1 through isSet21, which
        /// covers every pair.
        /// </summary>
        public override double GetGroupNodeCrossingPenalty()
        {
            if (!this.isSet21)
                return this.fallback.GetGroupNodeCrossingPenalty();
            return this.value21;
        }

        public override void SetGroupNodeCrossingPenalty(double value)
        {
            this.value21 = value;
            this.isSet21 = true;
        }

        public override PenaltySettings CreateCopy()
        {
            // The cast relies on CreateInstance returning a PenaltySettingsOverlay, as the
            // override below does. An override returning another type would throw
            // InvalidCastException here.
            PenaltySettingsOverlay copy = (PenaltySettingsOverlay)this.CreateInstance();
            PenaltySettings.Copy(this, copy);
            // The flags are assigned after PenaltySettings.Copy, so whatever Copy does to the
            // copy's flags, the copy ends with exactly this instance's set and unset pattern.
            copy.isSet1 = this.isSet1;
            copy.isSet2 = this.isSet2;
            copy.isSet3 = this.isSet3;
            copy.isSet4 = this.isSet4;
            copy.isSet5 = this.isSet5;
            copy.isSet6 = this.isSet6;
            copy.isSet7 = this.isSet7;
            copy.isSet8 = this.isSet8;
            copy.isSet9 = this.isSet9;
            copy.isSet10 = this.isSet10;
            copy.isSet11 = this.isSet11;
            copy.isSet12 = this.isSet12;
            copy.isSet13 = this.isSet13;
            copy.isSet14 = this.isSet14;
            copy.isSet15 = this.isSet15;
            copy.isSet16 = this.isSet16;
            copy.isSet17 = this.isSet17;
            copy.isSet18 = this.isSet18;
            copy.isSet19 = this.isSet19;
            copy.isSet20 = this.isSet20;
            copy.isSet21 = this.isSet21;
            return copy;
        }

        /// <summary>
        /// Gives CreateCopy an overlay with all flags false that shares this fallback, so its
        /// getters answer from the fallback until CreateCopy sets the flags.
        /// </summary>
        protected override PenaltySettings CreateInstance()
        {
            return new PenaltySettingsOverlay(this.fallback);
        }
    }
}
