// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Ready is the zero member and so the default for an unset status.
  /// </summary>
  public enum ModelStatus
  {
      Ready,
      Error
  }
}
