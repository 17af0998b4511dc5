/*
 * Base for local-history actions that handle one item type: the interface members cast the
 * incoming item to TItem and pass it on to the typed IsAvailable and Execute that derived classes
 * implement.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public abstract class LocalHistoryActionBase<TItem> : ILocalHistoryAction where TItem : class, ILocalHistoryItem
  {
    #region ILocalHistoryAction Members

    bool ILocalHistoryAction.IsAvailable(ILocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      // An item of any other type is reported as unavailable.
      var typedItem = item as TItem;
      if (typedItem == null)
        return false;
      return IsAvailable(typedItem, historyManager);
    }

    void ILocalHistoryAction.Execute(ILocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      // Execute on an item of the wrong type returns silently instead of throwing.
      var typedItem = item as TItem;
      if (typedItem == null)
        return;
      Execute(typedItem, historyManager);
    }

    #endregion

    protected abstract bool IsAvailable(TItem item, ILocalHistoryManager historyManager);
    protected abstract void Execute(TItem item, ILocalHistoryManager historyManager);

    #region ILocalHistoryAction Members

    public abstract string Name { get; }

    #endregion
  }
}
