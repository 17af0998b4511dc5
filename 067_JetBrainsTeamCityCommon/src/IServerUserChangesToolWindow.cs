using JetBrains.Annotations;

namespace JetBrains.TeamCity.Common {
  /// <summary>
  /// A null change id opens the window without selecting anything.
  /// </summary>
  public interface IServerUserChangesToolWindow {
    /// <summary>
    /// Show, ensuring that specified <param name="changeIdToSelect"/> is selected.
    /// If <param name="changeIdToSelect"/> == null - show although.
    /// </summary>
    void Show([CanBeNull] string changeIdToSelect = null);
  }
}
