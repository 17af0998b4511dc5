// Stand-in for the platform's command of a notification: its caption and what it does.
using System;

namespace JetBrains.Application.Notifications
{
  public sealed class UserNotificationCommand
  {
    public UserNotificationCommand(string caption, Action execute)
    {
      Caption = caption;
      Execute = execute;
    }

    public string Caption { get; }

    public Action Execute { get; }
  }
}
