// Stand-in for the platform's notifications to the user (the balloons that show them are the host's): each notification
// is kept while its lifetime lasts.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Notifications
{
  public class UserNotifications
  {
    private readonly List<UserNotification> myNotifications = new List<UserNotification>();

    /// <summary>The notifications whose lifetimes last, in the order created.</summary>
    public IList<UserNotification> Notifications
    {
      get
      {
        lock (myNotifications)
          return myNotifications.ToArray();
      }
    }

    /// <summary>As the notification with the command; the closing command is the platform's, which the stand-in leaves to the
    /// lifetime.</summary>
    public UserNotification CreateNotification(Lifetime lifetime, NotificationSeverity severity, string title, string body,
      UserNotificationCommand closeCommand, UserNotificationCommand userLifetimeCommand) =>
      CreateNotification(lifetime, severity, title, body, userLifetimeCommand);

    public UserNotification CreateNotification(Lifetime lifetime, NotificationSeverity severity, string title, string body = null,
      UserNotificationCommand userLifetimeCommand = null) =>
      Keep(lifetime, new UserNotification(severity, title, body, userLifetimeCommand));

    /// <summary>As the notification with the commands offered.</summary>
    public UserNotification CreateNotification(Lifetime lifetime, NotificationSeverity severity, string title, string body,
      IList<UserNotificationCommand> commands) =>
      Keep(lifetime, new UserNotification(severity, title, body, commands));

    private UserNotification Keep(Lifetime lifetime, UserNotification notification)
    {
      lock (myNotifications)
        myNotifications.Add(notification);
      lifetime.OnTermination(() =>
      {
        lock (myNotifications)
          myNotifications.Remove(notification);
      });
      return notification;
    }
  }
}
