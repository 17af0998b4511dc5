using JetBrains.Application.changes;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// A kind of history item: it records its items from changes, stores them with its marshaller and shows them with its
  /// presenter.
  /// </summary>
  public interface ILocalHistoryProvider
  {
    /// <summary>Stored with each item, to find the provider that reads it back.</summary>
    string Id { get; }

    ILocalHistoryMarshaller Marshaller { get; }
    ILocalHistoryPresenter Presenter { get; }

    /// <summary>Fires the provider's id with the items it recorded.</summary>
    ISignal<Pair<string, ILocalHistoryItem[]>> ItemsAvailable { get; }

    void HandleChange(IChangeMap changeMap, ILocalHistoryManager historyManager);

    bool IsInContext(FilterContextData contextData, ILocalHistoryItem item);
  }

  public interface ILocalHistoryMarshaller
  {
    void Marshal(ILocalHistoryItem item, JetBrains.Util.PersistentMap.UnsafeWriter writer, ILocalHistoryManager localHistoryManager);

    ILocalHistoryItem Unmarshal(JetBrains.Util.PersistentMap.UnsafeReader reader, string itemId,
      ILocalHistoryManager localHistoryManager, string customDisplayName);
  }

  public interface ILocalHistoryPresenter
  {
    string ViewAtRevisionCommandHeader { get; }
    string RevertCommandHeader { get; }

    System.Windows.Controls.Control BuildView(ILocalHistoryItem item, ILocalHistoryDisplay display);

    System.Windows.FrameworkElement BuildViewForMultipleItems(System.Collections.Generic.IEnumerable<ILocalHistoryItem> items,
      ILocalHistoryDisplay display, ILocalHistoryManager historyManager);
  }
}
