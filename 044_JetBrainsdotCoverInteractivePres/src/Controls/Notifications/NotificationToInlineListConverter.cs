/*
 * Splits a notification message into plain Run segments and hyperlinks for clickable ranges.
 * values[0] is the message and values[1] the link list. Links are walked in Start order, text
 * before each link becomes a Run, the link text becomes a NotificationLabelHyperlink, and any tail
 * becomes a final Run. Example: message "Open settings now" with Start 5 and Length 8 gives Run
 * "Open ", a link "settings", then Run " now".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  public class NotificationToInlineListConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      string message                    = System.Convert.ToString(values[0]);
      IList<NotificationLinkInfo> linksInfo = (IList<NotificationLinkInfo>) values[1];

      var inlines = new List<Inline>();

      // A null link list becomes an empty list, so the whole message comes out as a single Run.
      // Sorting lets the walk move forward through the text.
      IList<NotificationLinkInfo> orderedLinksInfo = linksInfo?.OrderBy(linkInfo => linkInfo.Start)
        .ToList() ?? EmptyList<NotificationLinkInfo>.InstanceList;

      // Tracks the end of the last emitted segment; text between it and the next Start is plain.
      int linkInfoIndex = 0;
      foreach (var linkInfo in orderedLinksInfo)
      {
        if (linkInfo.Start > linkInfoIndex)
          inlines.Add(new Run(message.Substring(linkInfoIndex, linkInfo.Start - linkInfoIndex)));

        var linkHyperlink = new NotificationLabelHyperlink(new Run(message.Substring(linkInfo.Start, linkInfo.Length)));
        // Each handler captures its own linkInfo, so each hyperlink runs the action of its own
        // range.
        linkHyperlink.Click += (sender, args) => { linkInfo.LinkAction.Invoke(); };

        var isEnabledBinding = new Binding
        {
          Source                 = linkInfo,
          Path                   = new PropertyPath(nameof(linkInfo.IsEnabled)),
          Mode                   = BindingMode.OneWay,
          UpdateSourceTrigger    = UpdateSourceTrigger.PropertyChanged
        };
        // One-way binding: setting IsEnabled on the link info enables or disables this hyperlink
        // live, through PropertyChanged.
        BindingOperations.SetBinding(linkHyperlink,  UIElement.IsEnabledProperty, isEnabledBinding);

        inlines.Add(linkHyperlink);
        linkInfoIndex = linkInfo.Start + linkInfo.Length;
      }

      if (linkInfoIndex < message.Length)
        inlines.Add(new Run(message.Substring(linkInfoIndex)));

      return inlines;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
