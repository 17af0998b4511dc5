/*
 * Solution component that supplies bracket items to the local history framework under the id
 * "BRACKET". It creates the items and pairs them with the bracket marshaller and presenter. Change
 * maps produce nothing here, and bracket items pass every filter context.
 */
using System;
using JetBrains.Application.changes;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  [SolutionComponent]
  public class LocalHistoryBracketProvider : LocalHistoryProviderBase<LocalHistoryBracketItem>
  {
    public LocalHistoryBracketProvider(
      Lifetime lifetime,
      ISolution solution,
      IShellLocks locks, ISettingsStore settingsStore)
      : base(lifetime, solution, locks, settingsStore)
    {
    }

    public override string Id
    {
      get { return "BRACKET"; }
    }

    /// <summary>
    /// Stamps the item with the current local time. Use the overload below to keep an already known
    /// time, for example when rebuilding an item from recorded data.
    /// </summary>
    public ILocalHistoryItem CreateBracketItem(string itemId, string name, int affectedFiles = 0)
    {
      return new LocalHistoryBracketItem(itemId, name, affectedFiles, DateTime.Now, this);
    }

    public ILocalHistoryItem CreateBracketItem(string itemId, string name, DateTime timeStamp, int affectedFiles = 0)
    {
      return new LocalHistoryBracketItem(itemId, name, affectedFiles, timeStamp, this);
    }

    /// <summary>
    /// Empty, so change maps never produce bracket items through this provider.
    /// </summary>
    public override void HandleChange(IChangeMap changeMap, ILocalHistoryManager historyManager)
    {
    }

    /// <summary>
    /// Brackets are shown under every filter, whether it is current member, type, file or project.
    /// </summary>
    protected override bool IsInContext(FilterContextData context, LocalHistoryBracketItem item)
    {
      return true;
    }

    protected override ILocalHistoryMarshaller CreateMarshaller()
    {
      return new LocalHistoryBracketMarshaller(this);
    }

    protected override ILocalHistoryPresenter CreatePresenter()
    {
      return new LocalHistoryBracketPresenter();
    }
  }
}
