// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Popup anchor modes. Members are ordinal, so order must match on both peers.
  /// </summary>
  public enum PopupPosition
  {
      CenterInCurrentWindow,
      NearCaret,
      NearGutterMark,
      FixedDocOffset
  }
}
