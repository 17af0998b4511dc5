// Stand-in for the platform's severity of a notification shown to the user.

namespace JetBrains.Application.Notifications
{
  public enum NotificationSeverity
  {
    INFORMATION,
    WARNING,
    ERROR
  }
}
