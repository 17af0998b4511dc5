namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  /// <summary>
  /// How serious a notification is; it picks the notification's icon.
  /// </summary>
  public enum NotificationType
  {
    Info,
    Warning,
    Error
  }
}
