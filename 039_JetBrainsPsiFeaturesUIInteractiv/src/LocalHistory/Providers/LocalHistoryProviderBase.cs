using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Application.changes;
using JetBrains.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Threading;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers
{
  /// <summary>
  /// Provides information of history items stored to the local history index. Can read which items the index contains and follow changes in index.
  /// </summary>
  /// <typeparam name="TItem">the type of history item this provider supports</typeparam>
  public abstract class LocalHistoryProviderBase<TItem> : ILocalHistoryProvider 
    where TItem : class, ILocalHistoryItem
  {
    protected readonly int myMaxFileSize;

    protected readonly Lifetime myLifetime;
    protected readonly ISolution mySolution;
    protected IShellLocks myShellLocks;
    protected IContextBoundSettingsStore mySettingsStore;
    private ISignal<Pair<string, ILocalHistoryItem[]>> myItemsAvailable;

    /// The id is used for
    /// - signal naming
    /// - used in navigation
    /// - as a persistent map name. If it is changed the result is that these history items
    ///   cannot be found any more as the internal indices do not know about the name any more.
    public abstract string Id { get; }

    protected abstract ILocalHistoryMarshaller CreateMarshaller();
    protected abstract ILocalHistoryPresenter CreatePresenter();

    public abstract void HandleChange(IChangeMap changeMap, ILocalHistoryManager historyManager);

    private ILocalHistoryMarshaller myMarshaller;
    private ILocalHistoryPresenter myPresenter;

    protected LocalHistoryProviderBase(Lifetime lifetime, ISolution solution, IShellLocks locks, ISettingsStore settingsStore)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myShellLocks = locks;
      // The settings store is bound once in the solution's data context; the max file size below
      // is read only at construction, so later setting changes need a new provider.
      mySettingsStore = settingsStore.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext()));

      myMaxFileSize = mySettingsStore.GetValue((LocalHistorySettingsKey key) => key.MaxTrackedFileSize);
    }

    public ISolution Solution
    {
      get { return mySolution; }
    }

    ILocalHistoryMarshaller ILocalHistoryProvider.Marshaller
    {
      // Marshaller and presenter are created lazily on first access and then reused; this is not
      // synchronised, so concurrent first access may create more than one.
      get { return myMarshaller ?? (myMarshaller = CreateMarshaller()); }
    }

    ILocalHistoryPresenter ILocalHistoryProvider.Presenter
    {
      get { return myPresenter ?? (myPresenter = CreatePresenter()); }
    }

    // Helpers to cast input to TItem

    protected void FireItemsAvailable(IEnumerable<TItem> items)
    {
      // The array is materialised before firing, so subscribers get a snapshot rather than a lazy
      // sequence over the caller's items.
      ItemsAvailable.Fire(Pair.Of(Id, items.Cast<ILocalHistoryItem>().ToArray()));
    }

    protected void BeginFireItemsAvailable(JetDispatcher dispatcher, IEnumerable<TItem> items)
    {
      ItemsAvailable.BeginFire(dispatcher, Pair.Of(Id, items.Cast<ILocalHistoryItem>().ToArray()));
    }

    bool ILocalHistoryProvider.IsInContext(FilterContextData contextData, ILocalHistoryItem item)
    {
      var typedItem = item as TItem;
      // Unlike the marshaller and presenter, a wrong type here throws ArgumentException.
      if (typedItem == null)
        throw new System.ArgumentException("Item is of invalid type");

      // With no filter context every item matches, so subclasses are only asked when a real filter
      // is set.
      if (contextData.Context != FilterContext.None)
        return IsInContext(contextData, typedItem);
      return true;
    }

    public ISignal<Pair<string /* id */, ILocalHistoryItem[]>> ItemsAvailable
    {
      get
      {
        // The signal name includes Id, so Id must be usable before the first access to this
        // property.
        return myItemsAvailable ??
               (myItemsAvailable =
                 new Signal<Pair<string, ILocalHistoryItem[]>>(myLifetime, "ItemsAvailable" + Id));
      }
    }

    #region project file handling

    /// <summary>
    /// Returns the <see cref="IProjectItem"/> that is associated with <paramref name="projectFileId"/>
    /// in the local history context - guaranteed that the lock is open so any computations / operations can
    /// be performed on this item.
    /// </summary>
    /// <returns>
    /// <see cref="IProjectFile"/>  or <see cref="IProjectFolder"/> in the local history context
    /// </returns>
    protected T GetProjectItem<T>(string projectFileId) where T : class, IProjectElement
    {
      // The read lock is released on return, so the returned element is only looked up under the
      // lock; further work on it needs its own lock.
      using (ReadLockCookie.Create())
        return mySolution.FindElementByPersistentID(projectFileId) as T;
    }

    #endregion

    /// <summary>
    /// Read from settings on every access, unlike myMaxFileSize.
    /// </summary>
    protected bool IsLocalHistoryEnabled { get { return mySettingsStore.GetValue((LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled); } }

    /// <summary>
    /// If a local history item is available in a certain context.
    /// </summary>
    /// <param name="context">context to check in</param>
    /// <param name="item">item to check</param>
    /// <returns></returns>
    protected abstract bool IsInContext(FilterContextData context, TItem item);
  }
}
