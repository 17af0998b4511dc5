namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The validity of a port candidate.
  /// </summary>
  public enum ValidityState
  {
    /// <summary>
    /// Valid is 0, so an uninitialized ValidityState reads as valid.
    /// </summary>
    Valid = 0,
    Invalid = 1,
    /// <summary>
    /// Dynamic marks a candidate whose final state is not fixed yet. Callers resolve it via
    /// GetCandidateAt at a concrete location.
    /// </summary>
    Dynamic = 2
  }
}
