// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model.BuildEntities
{
  /// <summary>
  /// Build message severity. Other covers everything that is neither an error nor a warning.
  /// </summary>
  public enum BuildEventKind
  {
      Error,
      Warning,
      Other
  }
}
