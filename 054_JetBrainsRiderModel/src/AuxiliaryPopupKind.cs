// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Popup kinds shared across the protocol. Values are ordinal, so reordering changes their
  /// meaning on the other side.
  /// </summary>
  public enum AuxiliaryPopupKind
  {
      Disambiguation,
      Actions,
      GutterMarks,
      Intentions,
      ActionPopups
  }
}
