// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Members are ordinal, so order must match on both peers.
  /// </summary>
  public enum ContextKey
  {
      Caret,
      Selection,
      Focus,
      TextControl,
      Document
  }
}
