/*
 * Holds twenty-two named penalty values, each a double with its own default, and builds four
 * shared preset instances once in the static constructor. Each value is read through a virtual
 * getter and written through a virtual setter that replaces any negative input with that value's
 * default, so the setters never store a negative number. CreateCopy pairs the virtual
 * CreateInstance factory with the static Copy routine, so a derived type gets a copy of its own
 * type with all values carried over. The presets are shared objects: changing one through its
 * setters changes it for every reader, while CreateCopy yields an independent instance.
 */
namespace sPgj
{
    public class PenaltySettings
    {
        /// <summary>
        /// Each preset is a distinct instance. The field is readonly but the object is not, so a
        /// setter call on a preset alters it for all code that reads that preset.
        /// </summary>
        [GxGX]
        public static readonly PenaltySettings OptimizationBalanced;

        [GxGX]
        public static readonly PenaltySettings OptimizationEdgeBends;

        [GxGX]
        public static readonly PenaltySettings OptimizationEdgeCrossings;

        [GxGX]
        public static readonly PenaltySettings OptimizationEdgeLengths;

        /// <summary>
        /// Runs once, before the type is first used. Each preset starts from the field defaults and
        /// only the values listed here are changed, so every value not set below keeps its default.
        /// </summary>
        static PenaltySettings()
        {
            // Balanced keeps every default, for example bend 3, edge crossing 1, node crossing 7
            // and edge length 2.
            OptimizationBalanced = new PenaltySettings();
            OptimizationEdgeBends = new PenaltySettings();
            // The edge bends preset doubles bends from 3 to 6, lowers edge crossings from 1 to 0.5
            // and lowers node crossings from 7 to 3. A bend is then twelve times an edge crossing
            // instead of three times.
            OptimizationEdgeBends.SetBendPenalty(6.0);
            OptimizationEdgeBends.SetEdgeCrossingPenalty(0.5);
            OptimizationEdgeBends.SetNodeCrossingPenalty(3.0);
            OptimizationEdgeCrossings = new PenaltySettings();
            // The edge crossings preset raises edge crossings from 1 to 5 and node crossings from
            // 7 to 10, and leaves bends at 3.
            OptimizationEdgeCrossings.SetEdgeCrossingPenalty(5.0);
            OptimizationEdgeCrossings.SetNodeCrossingPenalty(10.0);
            OptimizationEdgeLengths = new PenaltySettings();
            // The edge lengths preset lowers bends from 3 to 1 and raises edge length from 2 to
            // 100. The edge length weight goes from two thirds of the bend weight to a hundred
            // times it.
            OptimizationEdgeLengths.SetBendPenalty(1.0);
            OptimizationEdgeLengths.SetEdgeLengthPenalty(100.0);
        }

        /// <summary>
        /// Only derived types and code in this assembly can call this constructor. Other code gets
        /// instances from the presets or from CreateCopy.
        /// </summary>
        protected internal PenaltySettings()
        {
        }

        /// <summary>
        /// The getters are virtual and Copy reads through them, so an override here changes what
        /// CreateCopy carries over to the new instance.
        /// </summary>
        public virtual double GetGroupNodeCornerDistancePenalty()
        {
            return groupNodeCornerDistancePenalty;
        }

        public virtual void SetGroupNodeCornerDistancePenalty(double value)
        {
            // A negative input is not rejected but replaced by the default, so passing -1 stores
            // 4.5. Zero is kept as given, and NaN is stored because NaN < 0.0 is false. Every
            // setter below follows the same pattern with its own default.
            if (value < 0.0)
            {
                value = 4.5;
            }
            groupNodeCornerDistancePenalty = value;
        }

        public virtual double GetEdgeLengthPenalty()
        {
            return edgeLengthPenalty;
        }

        public virtual void SetEdgeLengthPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 2.0;
            }
            edgeLengthPenalty = value;
        }

        /// <summary>
        /// These initial values match the literals each setter falls back to on negative input, and
        /// the presets rely on them for every value they leave unset. A changed default has to be
        /// changed in both places to stay consistent.
        /// </summary>
        private double edgeLengthPenalty = 2.0;

        private double bendPenalty = 3.0;

        private double groupNodeCornerDistancePenalty = 4.5;

        private double edgeCrossingPenalty = 1.0;

        private double nodeCrossingPenalty = 7.0;

        private double groupNodeCrossingPenalty = 50.0;

        private double nodeLabelCrossingPenalty = 3000.0;

        private double edgeLabelCrossingPenalty = 60.0;

        private double minimumEdgeToEdgeDistancePenalty = 13.0;

        private double minimumNodeToEdgeDistancePenalty = 13.0;

        private double minimumGroupNodeToEdgeDistancePenalty = 13.0;

        private double minimumFirstSegmentLengthPenalty = 10.0;

        private double minimumLastSegmentLengthPenalty = 10.0;

        private double bendsInNodeToEdgeDistancePenalty = 5.0;

        private double selfCrossingPenalty = 6.0;

        private double monotonyViolationPenalty = 12.0;

        private double partitionGridCellReentrancePenalty = 10.0;

        private double invalidEdgeGroupingPenalty = 14.0;

        private double minimumNodeCornerDistancePenalty = 7.0;

        /// <summary>
        /// This is the largest default. It is 10000 times the edge crossing default of 1, well
        /// above node label crossings at 3000 and group node crossings at 50.
        /// </summary>
        private double portViolationPenalty = 10000.0;

        private double singleSidePortPenalty = 25.0;

        private double adjacentEdgesCrossingPenalty = 9.0;

        public virtual double GetBendPenalty()
        {
            return bendPenalty;
        }

        /// <summary>
        /// The edge bends and edge lengths presets pass 6 and 1 here, both non-negative, so those
        /// values are stored unchanged.
        /// </summary>
        public virtual void SetBendPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 3.0;
            }
            bendPenalty = value;
        }

        public virtual double GetEdgeCrossingPenalty()
        {
            return edgeCrossingPenalty;
        }

        public virtual void SetEdgeCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 1.0;
            }
            edgeCrossingPenalty = value;
        }

        public virtual double GetNodeCrossingPenalty()
        {
            return nodeCrossingPenalty;
        }

        public virtual void SetNodeCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 7.0;
            }
            nodeCrossingPenalty = value;
        }

        public virtual double GetGroupNodeCrossingPenalty()
        {
            return groupNodeCrossingPenalty;
        }

        public virtual void SetGroupNodeCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 50.0;
            }
            groupNodeCrossingPenalty = value;
        }

        public virtual double GetNodeLabelCrossingPenalty()
        {
            return nodeLabelCrossingPenalty;
        }

        public virtual void SetNodeLabelCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 3000.0;
            }
            nodeLabelCrossingPenalty = value;
        }

        public virtual double GetMinimumEdgeToEdgeDistancePenalty()
        {
            return minimumEdgeToEdgeDistancePenalty;
        }

        public virtual void SetMinimumEdgeToEdgeDistancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 13.0;
            }
            minimumEdgeToEdgeDistancePenalty = value;
        }

        public virtual double GetEdgeLabelCrossingPenalty()
        {
            return edgeLabelCrossingPenalty;
        }

        public virtual void SetEdgeLabelCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 60.0;
            }
            edgeLabelCrossingPenalty = value;
        }

        public virtual double GetMinimumNodeToEdgeDistancePenalty()
        {
            return minimumNodeToEdgeDistancePenalty;
        }

        public virtual void SetMinimumNodeToEdgeDistancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 13.0;
            }
            minimumNodeToEdgeDistancePenalty = value;
        }

        public virtual double GetMinimumGroupNodeToEdgeDistancePenalty()
        {
            return minimumGroupNodeToEdgeDistancePenalty;
        }

        public virtual void SetMinimumGroupNodeToEdgeDistancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 13.0;
            }
            minimumGroupNodeToEdgeDistancePenalty = value;
        }

        public virtual double GetMinimumFirstSegmentLengthPenalty()
        {
            return minimumFirstSegmentLengthPenalty;
        }

        public virtual void SetMinimumFirstSegmentLengthPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 10.0;
            }
            minimumFirstSegmentLengthPenalty = value;
        }

        public virtual double GetMinimumLastSegmentLengthPenalty()
        {
            return minimumLastSegmentLengthPenalty;
        }

        public virtual void SetMinimumLastSegmentLengthPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 10.0;
            }
            minimumLastSegmentLengthPenalty = value;
        }

        public virtual double GetBendsInNodeToEdgeDistancePenalty()
        {
            return bendsInNodeToEdgeDistancePenalty;
        }

        public virtual void SetBendsInNodeToEdgeDistancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 5.0;
            }
            bendsInNodeToEdgeDistancePenalty = value;
        }

        public virtual double GetSelfCrossingPenalty()
        {
            return selfCrossingPenalty;
        }

        public virtual void SetSelfCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 6.0;
            }
            selfCrossingPenalty = value;
        }

        public virtual double GetMonotonyViolationPenalty()
        {
            return monotonyViolationPenalty;
        }

        public virtual void SetMonotonyViolationPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 12.0;
            }
            monotonyViolationPenalty = value;
        }

        public virtual double GetPartitionGridCellReentrancePenalty()
        {
            return partitionGridCellReentrancePenalty;
        }

        public virtual void SetPartitionGridCellReentrancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 10.0;
            }
            partitionGridCellReentrancePenalty = value;
        }

        public virtual double GetInvalidEdgeGroupingPenalty()
        {
            return invalidEdgeGroupingPenalty;
        }

        public virtual void SetInvalidEdgeGroupingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 14.0;
            }
            invalidEdgeGroupingPenalty = value;
        }

        public virtual double GetMinimumNodeCornerDistancePenalty()
        {
            return minimumNodeCornerDistancePenalty;
        }

        public virtual void SetMinimumNodeCornerDistancePenalty(double value)
        {
            if (value < 0.0)
            {
                value = 7.0;
            }
            minimumNodeCornerDistancePenalty = value;
        }

        public virtual double GetPortViolationPenalty()
        {
            return portViolationPenalty;
        }

        public virtual void SetPortViolationPenalty(double value)
        {
            // A negative input falls back to 10000, so this value stays the largest default even
            // after a negative assignment.
            if (value < 0.0)
            {
                value = 10000.0;
            }
            portViolationPenalty = value;
        }

        public virtual double GetSingleSidePortPenalty()
        {
            return singleSidePortPenalty;
        }

        public virtual void SetSingleSidePortPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 25.0;
            }
            singleSidePortPenalty = value;
        }

        public virtual double GetAdjacentEdgesCrossingPenalty()
        {
            return adjacentEdgesCrossingPenalty;
        }

        /// <summary>
        /// Like the others, a negative input becomes 9.0, which matches the field's initial value.
        /// </summary>
        public virtual void SetAdjacentEdgesCrossingPenalty(double value)
        {
            if (value < 0.0)
            {
                value = 9.0;
            }
            adjacentEdgesCrossingPenalty = value;
        }

        [GxGX]
        public virtual PenaltySettings CreateCopy()
        {
            // The new instance starts at the field defaults, and Copy then overwrites all
            // twenty-two values. The result therefore matches the source in every value, not only
            // the ones that differ from the defaults. Every field is a double, so later changes to
            // either object do not affect the other.
            var copy = CreateInstance();
            Copy(this, copy);
            return copy;
        }

        /// <summary>
        /// Reads each value through its virtual getter but assigns the target field directly. A
        /// derived getter override therefore decides what is copied, and the setters' negative
        /// check is not applied to the target. The twenty-two assignments cover every field, so a
        /// new penalty field needs its own line here or copies will keep that field's default.
        /// </summary>
        internal static void Copy(PenaltySettings source, PenaltySettings target)
        {
            target.bendPenalty = source.GetBendPenalty();
            target.edgeCrossingPenalty = source.GetEdgeCrossingPenalty();
            target.nodeLabelCrossingPenalty = source.GetNodeLabelCrossingPenalty();
            target.edgeLabelCrossingPenalty = source.GetEdgeLabelCrossingPenalty();
            target.minimumNodeToEdgeDistancePenalty = source.GetMinimumNodeToEdgeDistancePenalty();
            target.minimumGroupNodeToEdgeDistancePenalty = source.GetMinimumGroupNodeToEdgeDistancePenalty();
            target.minimumFirstSegmentLengthPenalty = source.GetMinimumFirstSegmentLengthPenalty();
            target.minimumLastSegmentLengthPenalty = source.GetMinimumLastSegmentLengthPenalty();
            target.bendsInNodeToEdgeDistancePenalty = source.GetBendsInNodeToEdgeDistancePenalty();
            target.selfCrossingPenalty = source.GetSelfCrossingPenalty();
            target.monotonyViolationPenalty = source.GetMonotonyViolationPenalty();
            target.partitionGridCellReentrancePenalty = source.GetPartitionGridCellReentrancePenalty();
            target.invalidEdgeGroupingPenalty = source.GetInvalidEdgeGroupingPenalty();
            target.minimumNodeCornerDistancePenalty = source.GetMinimumNodeCornerDistancePenalty();
            target.portViolationPenalty = source.GetPortViolationPenalty();
            target.singleSidePortPenalty = source.GetSingleSidePortPenalty();
            target.adjacentEdgesCrossingPenalty = source.GetAdjacentEdgesCrossingPenalty();
            target.groupNodeCornerDistancePenalty = source.GetGroupNodeCornerDistancePenalty();
            target.nodeCrossingPenalty = source.GetNodeCrossingPenalty();
            target.groupNodeCrossingPenalty = source.GetGroupNodeCrossingPenalty();
            target.edgeLengthPenalty = source.GetEdgeLengthPenalty();
            target.minimumEdgeToEdgeDistancePenalty = source.GetMinimumEdgeToEdgeDistancePenalty();
        }

        /// <summary>
        /// The base version returns a plain instance with defaults. A derived type overrides it so
        /// that CreateCopy returns that derived type rather than a plain PenaltySettings.
        /// </summary>
        [GxGX]
        protected virtual PenaltySettings CreateInstance()
        {
            return new PenaltySettings();
        }
    }
}
