// Stand-in for the coverage tool's kinds of notifications of unit test coverage.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  public enum NotificationType
  {
    Information,
    Warning,
    Error
  }
}
