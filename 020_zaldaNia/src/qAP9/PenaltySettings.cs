/*
 * Holds twenty-two penalty weights as doubles. Each weight has a default set by its field
 * initializer and repeated in its setter, which turns a negative argument back into that default.
 * A static constructor builds four shared instances: one left at all defaults and three that raise
 * or lower a few weights. CreateCopy makes an independent instance by asking the overridable
 * CreateInstance for a fresh object and filling every field through Copy, which reads the source
 * through its virtual getters.
 */
namespace qAP9 {
  public class PenaltySettings {
    /** A default instance. */
    [NotNull]
    public static readonly PenaltySettings OptimizationBalanced;

    /// <summary>
    /// These are shared instances with public setters, so a change made to one is seen by every
    /// holder of the same reference; CreateCopy yields a separate instance to change.
    /// </summary>
    [NotNull]
    public static readonly PenaltySettings OptimizationEdgeBends;

    [NotNull]
    public static readonly PenaltySettings OptimizationEdgeCrossings;

    [NotNull]
    public static readonly PenaltySettings OptimizationEdgeLengths;

    /// <summary>
    /// Each preset starts from a fresh instance with every default and then overrides a few weights
    /// through the setters, so OptimizationBalanced carries exactly the defaults.
    /// </summary>
    static PenaltySettings() {
      OptimizationBalanced = new PenaltySettings();
      OptimizationEdgeBends = new PenaltySettings();
      // Compared with the defaults, bends go from 3 to 6, edge crossings from 1 to 0.5 and node
      // crossings from 7 to 3; all other weights keep their defaults.
      OptimizationEdgeBends.SetBendPenalty(6d);
      OptimizationEdgeBends.SetEdgeCrossingPenalty(0.5);
      OptimizationEdgeBends.SetNodeCrossingPenalty(3d);
      OptimizationEdgeCrossings = new PenaltySettings();
      // Edge crossings rise from 1 to 5 and node crossings from 7 to 10.
      OptimizationEdgeCrossings.SetEdgeCrossingPenalty(5d);
      OptimizationEdgeCrossings.SetNodeCrossingPenalty(10d);
      OptimizationEdgeLengths = new PenaltySettings();
      // Bends drop from 3 to 1 while edge length rises from 2 to 100, fifty times its default.
      OptimizationEdgeLengths.SetBendPenalty(1d);
      OptimizationEdgeLengths.SetEdgeLengthPenalty(100d);
    }

    /// <summary>
    /// The initial values here are the defaults. Each setter repeats its field's value as the
    /// fallback for negative input, so a changed default has to be changed in both places to stay
    /// consistent.
    /// </summary>
    private double edgeLengthPenalty = 2d;
    private double bendPenalty = 3d;
    private double groupNodeCornerDistancePenalty = 4.5;
    private double edgeCrossingPenalty = 1d;
    private double nodeCrossingPenalty = 7d;
    private double groupNodeCrossingPenalty = 50d;
    private double nodeLabelCrossingPenalty = 3000d;
    private double edgeLabelCrossingPenalty = 60d;
    private double minimumEdgeToEdgeDistancePenalty = 13d;
    private double minimumNodeToEdgeDistancePenalty = 13d;
    private double minimumGroupNodeToEdgeDistancePenalty = 13d;
    private double minimumFirstSegmentLengthPenalty = 10d;
    private double minimumLastSegmentLengthPenalty = 10d;
    private double bendsInNodeToEdgeDistancePenalty = 5d;
    private double selfCrossingPenalty = 6d;
    private double monotonyViolationPenalty = 12d;
    private double partitionGridCellReentrancePenalty = 10d;
    private double invalidEdgeGroupingPenalty = 14d;
    private double minimumNodeCornerDistancePenalty = 7d;
    private double portViolationPenalty = 10000d;
    private double singleSidePortPenalty = 25d;
    private double adjacentEdgesCrossingPenalty = 9d;

    /// <summary>
    /// Not public, so code outside the assembly gets instances only through the static presets,
    /// CreateCopy or a subclass.
    /// </summary>
    protected internal PenaltySettings() {
    }

    virtual public double GetGroupNodeCornerDistancePenalty() {
      return groupNodeCornerDistancePenalty;
    }

    virtual public void SetGroupNodeCornerDistancePenalty(double value) {
      // Like every setter below, a negative value is replaced by the default (here 4.5) instead of
      // being rejected. Zero is stored as given, and NaN is stored too because NaN < 0 is false.
      groupNodeCornerDistancePenalty = (value < 0d) ? (4.5) : value;
    }

    virtual public double GetEdgeLengthPenalty() {
      return edgeLengthPenalty;
    }

    virtual public void SetEdgeLengthPenalty(double value) {
      // For example, SetEdgeLengthPenalty(-1) stores 2, while SetEdgeLengthPenalty(0) stores 0.
      edgeLengthPenalty = (value < 0d) ? (2d) : value;
    }

    virtual public double GetBendPenalty() {
      return bendPenalty;
    }

    virtual public void SetBendPenalty(double value) {
      bendPenalty = (value < 0d) ? (3d) : value;
    }

    virtual public double GetEdgeCrossingPenalty() {
      return edgeCrossingPenalty;
    }

    virtual public void SetEdgeCrossingPenalty(double value) {
      edgeCrossingPenalty = (value < 0d) ? (1d) : value;
    }

    virtual public double GetNodeCrossingPenalty() {
      return nodeCrossingPenalty;
    }

    virtual public void SetNodeCrossingPenalty(double value) {
      nodeCrossingPenalty = (value < 0d) ? (7d) : value;
    }

    virtual public double GetGroupNodeCrossingPenalty() {
      return groupNodeCrossingPenalty;
    }

    virtual public void SetGroupNodeCrossingPenalty(double value) {
      groupNodeCrossingPenalty = (value < 0d) ? (50d) : value;
    }

    virtual public double GetNodeLabelCrossingPenalty() {
      return nodeLabelCrossingPenalty;
    }

    virtual public void SetNodeLabelCrossingPenalty(double value) {
      // Negative input falls back to 3000, the second largest default after the port violation
      // weight.
      nodeLabelCrossingPenalty = (value < 0d) ? (3000d) : value;
    }

    virtual public double GetMinimumEdgeToEdgeDistancePenalty() {
      return minimumEdgeToEdgeDistancePenalty;
    }

    virtual public void SetMinimumEdgeToEdgeDistancePenalty(double value) {
      // Negative input restores 13, the same default as the node-to-edge and group-node-to-edge
      // distance penalties.
      minimumEdgeToEdgeDistancePenalty = (value < 0d) ? (13d) : value;
    }

    virtual public double GetEdgeLabelCrossingPenalty() {
      return edgeLabelCrossingPenalty;
    }

    virtual public void SetEdgeLabelCrossingPenalty(double value) {
      edgeLabelCrossingPenalty = (value < 0d) ? (60d) : value;
    }

    virtual public double GetMinimumNodeToEdgeDistancePenalty() {
      return minimumNodeToEdgeDistancePenalty;
    }

    virtual public void SetMinimumNodeToEdgeDistancePenalty(double value) {
      minimumNodeToEdgeDistancePenalty = (value < 0d) ? (13d) : value;
    }

    virtual public double GetMinimumGroupNodeToEdgeDistancePenalty() {
      return minimumGroupNodeToEdgeDistancePenalty;
    }

    virtual public void SetMinimumGroupNodeToEdgeDistancePenalty(double value) {
      minimumGroupNodeToEdgeDistancePenalty = (value < 0d) ? (13d) : value;
    }

    virtual public double GetMinimumFirstSegmentLengthPenalty() {
      return minimumFirstSegmentLengthPenalty;
    }

    virtual public void SetMinimumFirstSegmentLengthPenalty(double value) {
      minimumFirstSegmentLengthPenalty = (value < 0d) ? (10d) : value;
    }

    virtual public double GetMinimumLastSegmentLengthPenalty() {
      return minimumLastSegmentLengthPenalty;
    }

    virtual public void SetMinimumLastSegmentLengthPenalty(double value) {
      minimumLastSegmentLengthPenalty = (value < 0d) ? (10d) : value;
    }

    virtual public double GetBendsInNodeToEdgeDistancePenalty() {
      return bendsInNodeToEdgeDistancePenalty;
    }

    virtual public void SetBendsInNodeToEdgeDistancePenalty(double value) {
      bendsInNodeToEdgeDistancePenalty = (value < 0d) ? (5d) : value;
    }

    virtual public double GetSelfCrossingPenalty() {
      return selfCrossingPenalty;
    }

    virtual public void SetSelfCrossingPenalty(double value) {
      selfCrossingPenalty = (value < 0d) ? (6d) : value;
    }

    virtual public double GetMonotonyViolationPenalty() {
      return monotonyViolationPenalty;
    }

    virtual public void SetMonotonyViolationPenalty(double value) {
      monotonyViolationPenalty = (value < 0d) ? (12d) : value;
    }

    virtual public double GetPartitionGridCellReentrancePenalty() {
      return partitionGridCellReentrancePenalty;
    }

    virtual public void SetPartitionGridCellReentrancePenalty(double value) {
      partitionGridCellReentrancePenalty = (value < 0d) ? (10d) : value;
    }

    virtual public double GetInvalidEdgeGroupingPenalty() {
      return invalidEdgeGroupingPenalty;
    }

    virtual public void SetInvalidEdgeGroupingPenalty(double value) {
      invalidEdgeGroupingPenalty = (value < 0d) ? (14d) : value;
    }

    virtual public double GetMinimumNodeCornerDistancePenalty() {
      return minimumNodeCornerDistancePenalty;
    }

    virtual public void SetMinimumNodeCornerDistancePenalty(double value) {
      minimumNodeCornerDistancePenalty = (value < 0d) ? (7d) : value;
    }

    virtual public double GetPortViolationPenalty() {
      return portViolationPenalty;
    }

    virtual public void SetPortViolationPenalty(double value) {
      // Falls back to 10000, the largest default of all.
      portViolationPenalty = (value < 0d) ? (10000d) : value;
    }

    virtual public double GetSingleSidePortPenalty() {
      return singleSidePortPenalty;
    }

    virtual public void SetSingleSidePortPenalty(double value) {
      singleSidePortPenalty = (value < 0d) ? (25d) : value;
    }

    virtual public double GetAdjacentEdgesCrossingPenalty() {
      return adjacentEdgesCrossingPenalty;
    }

    virtual public void SetAdjacentEdgesCrossingPenalty(double value) {
      // Negative input restores 9.
      adjacentEdgesCrossingPenalty = (value < 0d) ? (9d) : value;
    }

    /**
    * Create a mutable clone of this instance.
    */
    [NotNull]
    virtual public PenaltySettings CreateCopy() {
      // Builds the copy through CreateInstance, so a subclass that overrides it gets a copy of its
      // own type. Copy then fills only the base fields, and any fields a subclass adds are left as
      // CreateInstance made them.
      PenaltySettings optionBuilder = CreateInstance();
      Copy(this, optionBuilder);
      return optionBuilder;
    }

    /// <summary>
    /// Writes each of the twenty-two fields directly, so the setters' negative-value fallback is
    /// bypassed. The values come through the virtual getters, so an overriding getter's result is
    /// what lands in the target.
    /// </summary>
    internal static void Copy(PenaltySettings source, PenaltySettings target) {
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
    /// CreateCopy calls this for the object it fills. The base version returns a plain instance
    /// holding every default, and Copy then overwrites those defaults with the source's values.
    /// </summary>
    [NotNull]
    protected virtual PenaltySettings CreateInstance() {
      return new PenaltySettings();
    }
  }
}
