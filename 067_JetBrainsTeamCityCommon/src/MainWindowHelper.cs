/*
 * Abstract base declaring a single operation, Activate, for subclasses to implement.
 */
namespace JetBrains.TeamCity.Common {
  public abstract class MainWindowHelper {
    public abstract void Activate();
  }
}
