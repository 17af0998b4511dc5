// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Frontend is the zero member and so the default for an unset value.
  /// </summary>
  public enum ProcessHandlerKind
  {
      Frontend,
      Backend
  }
}
