/*
 * Describes one link inside a notification message: a fixed character range and the action to run
 * on click. IsEnabled is the only mutable part and raises PropertyChanged only when its value
 * actually changes, so bindings to it see real transitions only.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  public class NotificationLinkInfo : INotifyPropertyChanged
  {
    /// <summary>
    /// Start and Length are offsets into the message text, and the inline converter takes the
    /// substring from them. They must lie within the message, or Substring throws.
    /// </summary>
    public NotificationLinkInfo(int start, int length, Action linkAction)
    {
      Start             = start;
      Length            = length;
      LinkAction        = linkAction;
    }

    public int Start { get; }
    public int Length { get; }

    /// <summary>
    /// Links start enabled; a caller sets false to grey out a link without rebuilding the message.
    /// </summary>
    private bool myIsEnabled = true;
    public bool IsEnabled
    {
      get => myIsEnabled;
      set
      {
        if (myIsEnabled == value)
          return;

        myIsEnabled = value;
        OnPropertyChanged();
      }
    }

    public Action LinkAction { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
