// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Upper-case member names are kept as they stand. Members are ordinal.
  /// </summary>
  public enum ModelDataId
  {
      EDITOR,
      POPUP_WINDOW_CONTEXT_SOURCE
  }
}
