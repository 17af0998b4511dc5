namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Describes a label candidate.
  /// </summary>
  public interface ILabelCandidateDescriptor
  {
    /// <summary>
    /// Gets whether the candidate is external.
    /// </summary>
    bool ExternalCandidate { get; }

    /// <summary>
    /// Gets the penalty for overlapping edges.
    /// </summary>
    double EdgeOverlapPenalty { get; }

    /// <summary>
    /// Gets the penalty for overlapping nodes.
    /// </summary>
    double NodeOverlapPenalty { get; }

    /// <summary>
    /// Gets the profit.
    /// </summary>
    double Profit { get; }
  }
}
