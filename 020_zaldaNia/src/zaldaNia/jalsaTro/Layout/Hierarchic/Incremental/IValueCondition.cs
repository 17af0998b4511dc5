namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// A condition that holds a value.
  /// </summary>
  public interface IValueCondition
  {
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    int Value { get; set; }

    /// <summary>
    /// Determines whether this condition applies.
    /// </summary>
    bool IsApplicable();
  }
}
