namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Enum of the validities of a
  /// <see cref="zaldaNia.jalsaTro.UI.Input.IPortCandidate"/>.
  /// </summary>
  public enum CandidateValidity
  {
    /// <summary>
    /// The candidate is valid.
    /// </summary>
    Valid,

    /// <summary>
    /// The candidate is invalid.
    /// </summary>
    Invalid,

    /// <summary>
    /// The candidate is dynamic.
    /// </summary>
    /// <remarks>
    /// <p>
    /// A dynamic candidate is resolved using
    /// <see cref="IPortCandidate.WithLocation"/>.
    /// </p>
    /// </remarks>
    Dynamic,
  }
}
