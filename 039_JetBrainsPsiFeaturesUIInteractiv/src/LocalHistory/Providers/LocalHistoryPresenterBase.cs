/*
 * Base for presenters of one history item type. The explicit interface members cast incoming items
 * to TItem and forward to the abstract typed builders. Subclasses implement only BuildView and
 * BuildViewForMultipleItems, and may override the two menu header strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers
{
  public abstract class LocalHistoryPresenterBase<TItem> :  ILocalHistoryPresenter 
    where TItem : class, ILocalHistoryItem
  {
    protected abstract Control BuildView(TItem item, ILocalHistoryDisplay display);

    public virtual string ViewAtRevisionCommandHeader
    {
      get { return "View at Revision"; }
    }

    public virtual string RevertCommandHeader
    {
      get { return "Revert"; }
    }

    // Just casts
    Control ILocalHistoryPresenter.BuildView(ILocalHistoryItem item, ILocalHistoryDisplay display)
    {
      var typedItem = item as TItem;
      // A single item of another type is an error here, unlike the multiple-item path, which
      // filters instead.
      if (typedItem == null)
        throw new InvalidOperationException("Wrong item type");

      return BuildView(typedItem, display);
    }

    protected abstract FrameworkElement BuildViewForMultipleItems(
      IEnumerable<TItem> items, ILocalHistoryDisplay display, ILocalHistoryManager historyManager);

    FrameworkElement ILocalHistoryPresenter.BuildViewForMultipleItems(
      IEnumerable<ILocalHistoryItem> items, ILocalHistoryDisplay display, ILocalHistoryManager historyManager)
    {
      // OfType drops items that are not TItem, so a mixed list reaches the subclass with only its
      // own items, and an empty result is passed on as is.
      return this.BuildViewForMultipleItems(items.OfType<TItem>(), display, historyManager);
    }
  }
}
