/*
 * Keeps the solution's local history. Items from every registered ILocalHistoryProvider are stored
 * in a persistent sorted map keyed by item id, trimmed to the configured store period, and
 * returned newest first. As a change provider registered with ChangeManager, Execute passes each
 * change map to every provider, and providers report new items back through ItemsAvailable. While
 * a bracket is active, items that are not bracketed go to the bracket manager instead of the map.
 * The class also serializes map values, leaving each item's body to its provider's marshaller. It
 * registers the tool window that shows the history, and it guards map access by locking the map
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Transactions;
using JetBrains.DocumentManagers;

using JetBrains.IDE.ResultList;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryManager : ILocalHistoryManager, IUnsafeMarshaller<ILocalHistoryItem>, IChangeProvider
  {
    /// <summary>
    /// Assigns no fields, so an instance built this way has null dependencies for any non-virtual
    /// member that uses them.
    /// </summary>
    protected LocalHistoryManager()
    {
    }

    public const string OPTIONS_PAGE_ID = "LocalHistoryOptions";
    /// <summary>
    /// Names the stored map requested from IPersistentIndexManager, so a different name would open
    /// a different store and leave existing history unread.
    /// </summary>
    const string MAP_ID = "LocalHistoryMap";
    private readonly IActionBarManager myActionBarManager;
    private readonly IActionManager myActionManager;
    private readonly IContextBoundSettingsStore myBoundSettingsStore;
    private readonly ILocalHistoryBracketManager myBracketManager;
    private readonly ChangeManager myChangeManager;
    private readonly ILocalHistoryDisplay myDisplay;
    private readonly IFilteredHistory myFilteredHistory;
    private readonly UI.LocalHistoryGroupings myGroupings;
    /// <summary>
    /// Guarded by locking the list itself in IgnorePath and IsIgnored.
    /// </summary>
    private readonly IList<FileSystemPath> myIgnoredLocations;
    private readonly Lifetime myLifetime;
    private readonly OptionsManager myOptionsManager;
    private readonly OptimizedPersistentSortedMap<string, ILocalHistoryItem> myPersistentMap;
    private readonly ResultListManager myResultListManager;
    private readonly IShellLocks myShellLocks;
    private readonly ISolution mySolution;
    private readonly ITooltipManager myTooltipManager;
    private readonly ToolWindowClass myToolWindowClass;
    private readonly IUIApplication myUIApplication;
    private readonly IWindowsHookManager myWindowsHookManager;


    public LocalHistoryManager(Lifetime lifetime
      , ISolution solution
      , IPersistentIndexManager persistentIndexManager
      , ChangeManager changeManager
      , DocumentManager documentManager
      , ToolWindowManager toolWindowManager
      , UI.LocalHistoryToolWindowDescriptor2 toolWindowDescriptor
      , ILocalHistoryBracketManager bracketManager
      , IFilteredHistory filteredHistory
      , ILocalHistoryDisplay display
      , IShellLocks shellLocks
      , ISettingsStore settingsStore
      , IActionBarManager actionBarManager
      , FileTextCache cache
      , IUIApplication uiApplication
      , ITooltipManager tooltipManager
      , IWindowsHookManager windowsHookManager
      , IActionManager actionManager
      , UI.LocalHistoryGroupings groupings
      , ResultListManager resultListManager
      , OptionsManager optionsManager
      )
    {
      myResultListManager = resultListManager;
      myOptionsManager = optionsManager;
      myUIApplication = uiApplication;
      myTooltipManager = tooltipManager;
      myWindowsHookManager = windowsHookManager;
      myActionManager = actionManager;
      myGroupings = groupings;
      myLifetime = lifetime;
      mySolution = solution;
      myBracketManager = bracketManager;
      myFilteredHistory = filteredHistory;
      myDisplay = display;
      myShellLocks = shellLocks;
      myActionBarManager = actionBarManager;
      // A transient binding for SettingsStore, unlike the live binding created below for
      // StorePeriod and IsLocalHistoryEnabled.
      myBoundSettingsStore = settingsStore.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext()));
      myIgnoredLocations = new List<FileSystemPath>();
      HistoryChanged = new SimpleSignal(lifetime, "LocalHistoryManager.HistoryChanged");

      // Keyed by provider Id so Unmarshal can find the provider for a stored item; ToDictionary
      // throws if two providers share an Id.
      ChangeProviders = SolutionEx.GetComponents<ILocalHistoryProvider>(solution).
        ToDictionary(a => a.Id, a => a);

      // This class acts as the value marshaller, and keys are Unicode strings; the map must exist
      // before Cleanup runs below, because Cleanup enumerates it.
      myPersistentMap = persistentIndexManager.GetPersistentMap(lifetime, MAP_ID, UnsafeMarshallers.UnicodeStringMarshaller, this);

      myChangeManager = changeManager;
      myChangeManager.RegisterChangeProvider(this);
      // Declares this provider dependent on the document manager's change provider and on the
      // solution, and declares the FileTextCache dependent on this provider.
      myChangeManager.AddDependency(this, documentManager.ChangeProvider);
      myChangeManager.AddDependency(this, solution);
      myChangeManager.AddDependency(cache, this);
      var contextBoundSettingsStoreLive = settingsStore.BindToContextLive(myLifetime, ContextRange.Smart(mySolution.ToDataContext()));
      // Must be assigned before the Cleanup call below, which reads StorePeriod.Value; a later
      // period change trims the history again.
      StorePeriod = contextBoundSettingsStoreLive.GetValueProperty(myLifetime, (LocalHistorySettingsKey key) => key.LocalHistoryStorePeriod);
      StorePeriod.Change.Advise(myLifetime, _ => Cleanup());
      Cleanup(); // i.e. we should remove old entries from local history on every startup
      // Provider items arrive with isBracketed false, and items from the bracket manager arrive
      // with true so they skip the bracket routing in OnItemsAvailable.
      foreach (var provider in ChangeProviders.Values)
        provider.ItemsAvailable.Advise(lifetime, p => OnItemsAvailable(p, false));
      bracketManager.BracketedItemAvailable.
        Advise(lifetime, p => OnItemsAvailable(p, true));
      myToolWindowClass = toolWindowManager.Classes[toolWindowDescriptor];
      RegisterToolWindow();
      IsLocalHistoryEnabled = contextBoundSettingsStoreLive.GetValueProperty(myLifetime, (LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled);
    }

    public IProperty<LocalHistoryStorePeriod> StorePeriod { get; private set; }

    public IContextBoundSettingsStore SettingsStore
    {
      get { return myBoundSettingsStore; }
    }

    public ISolution Solution
    {
      get { return mySolution; }
    }

    public IProperty<bool> IsLocalHistoryEnabled { get; private set; }
    public virtual Dictionary<string, ILocalHistoryProvider> ChangeProviders { get; private set; }

    public virtual ISimpleSignal HistoryChanged { get; private set; }

    public virtual ReadOnlyCollection<ILocalHistoryItem> History
    {
      get
      {
        // Trims expired entries on every read, so items that aged past the limit since the last
        // cleanup never appear.
        Cleanup(); // in case there was some cleanup needed and we were not notified
        ReadOnlyCollection<ILocalHistoryItem> historySortedByRecency;
        lock (myPersistentMap)
        {
          // The comparer reverses the order, so an item stamped 12:00 comes before one stamped
          // 10:00; ToList copies the values while the lock is held.
          historySortedByRecency = myPersistentMap.Values.
                                     TopoSort((x, y) => y.TimeStamp.CompareTo(x.TimeStamp)).
                                     ToList().
                                     AsReadOnly();
        }
        return historySortedByRecency;
      }
    }

    public virtual object Execute(IChangeMap changeMap)
    {
      // When history is disabled no provider sees the change map; the result is null either way.
      if (!IsLocalHistoryEnabled.Value)
        return null;
      foreach (var provider in ChangeProviders.Values)
      {
        provider.HandleChange(changeMap, this);
      }

      return null;
    }

    /// <summary>
    /// Layout: provider id, item id, a customized-name flag, the name text only when the flag is
    /// true, then the provider's own payload. Unmarshal reads the fields in the same order.
    /// </summary>
    public virtual void Marshal(UnsafeWriter writer, ILocalHistoryItem value)
    {
      writer.Write(value.OriginatingProvider.Id);
      writer.Write(value.ItemId);
      var hasCustomizedDisplayName = value.DisplayNameIsCustomized;
      writer.Write(hasCustomizedDisplayName);
      if (hasCustomizedDisplayName)
        writer.Write(value.DisplayName.Text);
      value.OriginatingProvider.Marshaller.Marshal(value, writer, this);
    }

    public virtual ILocalHistoryItem Unmarshal(UnsafeReader reader)
    {
      var layerProviderId = reader.ReadString();
      ILocalHistoryProvider provider;
      // A stored item whose provider id matches no registered provider makes reading fail with an
      // exception.
      if (!ChangeProviders.TryGetValue(layerProviderId, out provider))
        throw new InvalidOperationException(string.Format("Failed to read local history from cache. There's no provider with id {0}", layerProviderId));
      var itemId = reader.ReadString();
      var hasCustomizedDisplayName = reader.ReadBoolean();
      // Passes null to the provider when the name was not customized.
      var customDisplayName = hasCustomizedDisplayName ? reader.ReadString() : null;
      return provider.Marshaller.Unmarshal(reader, itemId, this, customDisplayName);
    }

    public virtual void Clear()
    {
      lock (myPersistentMap)
      {
        myPersistentMap.Clear();
      }
      // Unlike the other paths, which use ExecuteOrQueueReadLock, this notification is queued on
      // the current dispatcher.
      HistoryChanged.BeginFire(myLifetime, JetDispatcher.CurrentDispatcher);
    }

    public void UpdateHistoryItem(ILocalHistoryItem item)
    {
      lock (myPersistentMap)
      {
        // Removing first lets Add store the new value under the same id.
        myPersistentMap.Remove(item.ItemId);
        myPersistentMap.Add(item.ItemId, item);
      }
      // An updated item whose timestamp is already older than the limit is removed right away by
      // this call.
      Cleanup();
      FireLocalHistoryChanged();
    }

    public void RegisterHistoryItem(ILocalHistoryItem item)
    {
      // Takes the same path as provider items, so the enabled check and bracket routing still
      // apply.
      OnItemsAvailable(Pair.Of(item.OriginatingProvider.Id, new[] { item }), isBracketed: false);
    }

    public void IgnorePath(FileSystemPath path)
    {
      lock (myIgnoredLocations)
      {
        myIgnoredLocations.Add(path);
      }
    }

    public bool IsIgnored(FileSystemPath path)
    {
      // A path such as dir/Foo - Copy.cs is checked as dir/Foo.cs; Replace removes every " - Copy"
      // in the full name.
      if (path.NameWithoutExtension.EndsWith(" - Copy"))
        path = FileSystemPath.Parse(Path.Combine(path.Parent.FullPath, path.Name.Replace(" - Copy", string.Empty)));
      lock (myIgnoredLocations)
      {
        // An ignored directory covers everything under it, so ignoring src also matches
        // src/a/b.cs.
        return myIgnoredLocations.Any(ignoredLocation => ignoredLocation == path || ignoredLocation.IsPrefixOf(path));
      }
    }

    private void OnItemsAvailable(Pair<string, ILocalHistoryItem[]> pair, bool isBracketed)
    {
      if (!IsLocalHistoryEnabled.Value)
        return;
      // While a bracket is open, items from providers are handed to the bracket manager and are
      // not stored here.
      if (myBracketManager.HasActiveBracket() && !isBracketed)
      {
        foreach (var item in pair.Second)
          myBracketManager.RegisterItem(item);
        return;
      }

      lock (myPersistentMap)
      {
        foreach (var item in pair.Second)
          myPersistentMap.Add(item.ItemId, item);
      }
      Cleanup();
      FireLocalHistoryChanged();
    }

    private void Cleanup()
    {
      var list = new List<ILocalHistoryItem>();
      var limit = StorePeriod.Value == LocalHistoryStorePeriod.Indefinitely
                    ? DateTime.MinValue
                    : DateTime.Now - TimeSpan.FromDays(Convert.ToDouble(StorePeriod.Value));
      var needsFire = false;
      lock (myPersistentMap)
      {
        // Expired items are collected first and removed in a second loop, so the map is not
        // changed while it is being enumerated.
        foreach (var pair in myPersistentMap)
        {
          if (pair.Value.TimeStamp < limit)
            list.Add(pair.Value);
        }
        needsFire = list.Count > 0;
        foreach (var item in list)
          myPersistentMap.Remove(item.ItemId);
      }
      // Fires outside the lock, and only when at least one item was removed.
      if (needsFire)
        FireLocalHistoryChanged();
    }

    private void FireLocalHistoryChanged()
    {
      var locks = mySolution.Locks;

      // Runs the listeners under the solution's read lock, either now or queued until the lock can
      // be taken.
      locks.ExecuteOrQueueReadLock(
        "Fire History Changed",
        () => HistoryChanged.Fire());
    }

    private void RegisterToolWindow()
    {
      // The factory runs for each tool window instance and builds the tree model descriptor and
      // view under a read lock.
      myToolWindowClass.RegisterInstance(myLifetime, null, null, (lt, twi) =>
      {
        using (ReadLockCookie.Create())
        {
          var descriptor = new UI.LocalHistoryTreeModelDescriptor(lt, Solution, myUIApplication, myTooltipManager, myWindowsHookManager, myActionManager, myFilteredHistory, this,
            myGroupings, myDisplay);

          // Ends the descriptor's own lifetime together with the window instance's lifetime lt.
          lt.AddAction(() => descriptor.LifetimeDefinition.Terminate());
          return new EitherControl(lt, new UI.LocalHistoryView(lt, myShellLocks, this, myDisplay, myFilteredHistory, descriptor, myActionBarManager, myUIApplication, myChangeManager,myResultListManager, myWindowsHookManager, myOptionsManager));
        }
      });
    }
  }
}
