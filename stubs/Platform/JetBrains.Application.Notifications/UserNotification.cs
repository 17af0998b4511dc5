// Stand-in for the platform's notification shown to the user: its severity, title, body and command.

namespace JetBrains.Application.Notifications
{
  public sealed class UserNotification
  {
    public UserNotification(NotificationSeverity severity, string title, string body, UserNotificationCommand command)
    {
      Severity = severity;
      Title = title;
      Body = body;
      Command = command;
    }

    public NotificationSeverity Severity { get; }

    public string Title { get; }

    public string Body { get; }

    public UserNotificationCommand Command { get; }
  }
}
