/*
 * Builds WPF views for bracket items. A single item becomes its display text in bold, drawn with
 * the display's text brush. Several items become a vertical stack of those single views, in input
 * order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  public class LocalHistoryBracketPresenter : LocalHistoryPresenterBase<LocalHistoryBracketItem>
  {
    protected override Control BuildView(LocalHistoryBracketItem item, ILocalHistoryDisplay display)
    {
      var textBlock = new TextBlock(new Bold(new Run(item.DisplayName.Text)))
      {
        Foreground = display.TextBrush,
        Background = new SolidColorBrush(Colors.Transparent)
      };

      // Transparent backgrounds on both the text and its wrapper let the host's own background
      // show through.
      var contentControl = new ContentControl
      {
        Content = textBlock,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Background = new SolidColorBrush(Colors.Transparent)
      };
      return contentControl;
    }

    /// <summary>
    /// historyManager is not read here, and an empty sequence yields an empty panel.
    /// </summary>
    protected override FrameworkElement BuildViewForMultipleItems(IEnumerable<LocalHistoryBracketItem> items,
      ILocalHistoryDisplay display, ILocalHistoryManager historyManager)
    {
      var panel = new StackPanel
      {
        Orientation = Orientation.Vertical,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch
      };
      foreach (var item in items)
      {
        panel.Children.Add(BuildView(item, display));
      }

      return panel;
    }
  }
}
