/*
 * Solution component that groups a master history item with child items into one combined item
 * under the id "COMBINED". Combine is the factory. Filtering defers to each member's originating
 * provider, and the presenter receives the solution's history manager, which is looked up when the
 * presenter is created. Change maps are ignored.
 */
using System;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined
{
  [SolutionComponent]
  public class CombinedLocalHistoryProvider : LocalHistoryProviderBase<CombinedLocalHistoryItem>
  {
    public CombinedLocalHistoryProvider(
      Lifetime lifetime,
      ISolution solution,
      IShellLocks locks, ISettingsStore settingsStore)
      : base(lifetime, solution, locks, settingsStore)
    {
    }

    public override string Id
    {
      get { return "COMBINED"; }
    }

    public override void HandleChange(IChangeMap changeMap, ILocalHistoryManager historyManager)
    {
    }

    /// <summary>
    /// An item matches only when the master and every child match under their own providers. For
    /// example, a master in the current file with one child in another file fails the CurrentFile
    /// filter. With no children, the master decides alone.
    /// </summary>
    protected override bool IsInContext(FilterContextData context, CombinedLocalHistoryItem item)
    {
      return item.MasterItem.OriginatingProvider.IsInContext(context, item.MasterItem) &&
             item.ChildItems.All(childItem => childItem.OriginatingProvider.IsInContext(context, childItem));
    }

    protected override ILocalHistoryMarshaller CreateMarshaller()
    {
      return new CombinedLocalHistoryMarshaller(this);
    }

    protected override ILocalHistoryPresenter CreatePresenter()
    {
      var localHistoryManager = mySolution.GetComponent<ILocalHistoryManager>();
      return new CombinedLocalHistoryPresenter(localHistoryManager);
    }

    /// <summary>
    /// No custom display name is set, and isValid takes the constructor's default.
    /// </summary>
    public CombinedLocalHistoryItem Combine(ILocalHistoryItem masterItem, ILocalHistoryItem[] childItems,
      DateTime timeStamp, bool? canBeReverted = null, bool isExternal = false)
    {
      return new CombinedLocalHistoryItem(masterItem, childItems, timeStamp, this, null, canBeReverted, isExternal);
    }
  }
}
