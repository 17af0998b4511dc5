/*
 * Immutable notification record: a type, a message text and optional link info, all fixed at
 * construction and read through getter-only properties.
 */
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public class Notification
  {
    /// <summary>
    /// The link info defaults to null, so callers may pass only a type and a message.
    /// </summary>
    public Notification(NotificationType type, string message, NotificationLinkInfo linkInfo = null)
    {
      Type = type;
      Message = message;
      LinkInfo = linkInfo;
    }

    public NotificationType Type { get; }
    public string Message { get; }
    public NotificationLinkInfo LinkInfo { get; }
  }
}
