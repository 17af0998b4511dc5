/*
 * Presents combined items. A single item becomes a CombinedHistoryItemView built with the manager
 * captured at construction, and several items stack those views vertically in input order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined
{
  public class CombinedLocalHistoryPresenter : LocalHistoryPresenterBase<CombinedLocalHistoryItem>
  {
    private readonly ILocalHistoryManager myHistoryManager;

    public CombinedLocalHistoryPresenter(ILocalHistoryManager historyManager)
    {
      myHistoryManager = historyManager;
    }

    protected override Control BuildView(CombinedLocalHistoryItem item, ILocalHistoryDisplay display)
    {
      return new CombinedHistoryItemView(item, display, myHistoryManager);
    }

    /// <summary>
    /// The historyManager parameter is not used, because BuildView relies on the stored manager
    /// instead. An empty sequence gives an empty panel.
    /// </summary>
    protected override FrameworkElement BuildViewForMultipleItems(IEnumerable<CombinedLocalHistoryItem> items,
      ILocalHistoryDisplay display,
      ILocalHistoryManager historyManager)
    {
      var sp = new StackPanel
      {
        Orientation = Orientation.Vertical,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch
      };
      foreach (var item in items)
      {
        sp.Children.Add(BuildView(item, display));
      }

      return sp;
    }
  }
}
