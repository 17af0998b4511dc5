// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Undefined is the zero member and so the default for an unset field.
  /// </summary>
  public enum BulbState
  {
      Undefined,
      Show,
      Hide
  }
}
