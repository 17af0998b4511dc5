// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Gray is the zero member and so the default theme.
  /// </summary>
  public enum ModelIconTheme
  {
      Gray,
      GrayDark,
      Colorful
  }
}
