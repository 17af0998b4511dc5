namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// Describes the location of a slider parameter.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  [System.Flags]
  public enum SliderParameterLocation
  {
    /// <summary>
    /// Left of the edge.
    /// </summary>
    Left = 1,
    /// <summary>
    /// Right of the edge.
    /// </summary>
    Right = 2,
    /// <summary>
    /// Measured from the source.
    /// </summary>
    FromSource = 4,
    /// <summary>
    /// Measured from the target.
    /// </summary>
    FromTarget = 8,
  }
}
