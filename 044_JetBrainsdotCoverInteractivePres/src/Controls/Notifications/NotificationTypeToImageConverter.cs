/*
 * Maps a NotificationType to the icon id for error, warning or info. Any other value yields null,
 * so no icon shows. Only one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.dotCover.Interactive.Presentation.Resources;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  public class NotificationTypeToImageConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      switch ((NotificationType) value)
      {
        case NotificationType.Error: return NotificationsPrivateThemedIcons.Error.Id;
        case NotificationType.Warning: return NotificationsPrivateThemedIcons.Warning.Id;
        case NotificationType.Info: return NotificationsPrivateThemedIcons.Information.Id;
        default: return null;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
