// Stand-in for the platform's notification shown to the user: its severity, title, body and command (or commands).
using System.Collections.Generic;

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

    public UserNotification(NotificationSeverity severity, string title, string body, IList<UserNotificationCommand> commands)
      : this(severity, title, body, (UserNotificationCommand) null)
    {
      Commands = commands;
    }

    public NotificationSeverity Severity { get; }

    public string Title { get; }

    public string Body { get; }

    public UserNotificationCommand Command { get; }

    /// <summary>The commands offered, when it has several; else none.</summary>
    public IList<UserNotificationCommand> Commands { get; } = new UserNotificationCommand[0];
  }
}
