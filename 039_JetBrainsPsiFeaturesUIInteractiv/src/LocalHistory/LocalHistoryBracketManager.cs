/*
 * Groups the local-history items recorded while brackets are open into a single combined item. A
 * bracket is registered to start collecting, every item passed to RegisterItem is added to each
 * open bracket, and on disposal the collected items are combined under a new bracket item and
 * published through BracketedItemAvailable. Access to the bracket dictionary is guarded by locking
 * myBrackets.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.CommandProcessing;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.DataProvider;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryBracketManager : ILocalHistoryBracketManager
  {
    private const string ChangeStreamTextCommand = "OnChangeStreamText";

    /// <summary>
    /// Open brackets, each mapped to the items collected since it was registered.
    /// </summary>
    private readonly Dictionary<LocalHistoryBracket, List<ILocalHistoryItem>> myBrackets;
    private readonly LocalHistoryBracketProvider myBracketProvider;
    private readonly CombinedLocalHistoryProvider myCombinedProvider;
    private readonly Dictionary<string, LocalHistoryBracket> myCommands;

    public LocalHistoryBracketManager(Lifetime lifetime, LocalHistoryBracketProvider bracketProvider, CombinedLocalHistoryProvider combinedProvider, StandaloneCommandProcessor commandProcessor)
    {
      myBracketProvider = bracketProvider;
      myCombinedProvider = combinedProvider;
      myCommands = new Dictionary<string, LocalHistoryBracket>();
      myBrackets = new Dictionary<LocalHistoryBracket, List<ILocalHistoryItem>>();
      BracketedItemAvailable = new Signal<Pair<string, ILocalHistoryItem[]>>(lifetime, "BracketedItemAvailable");
      BeforeBracketDisposed = new Signal<LocalHistoryBracket>(lifetime, "BeforeBracketDisposed");
      AfterBracketDisposed = new Signal<LocalHistoryBracket>(lifetime, "AfterBracketDisposed");
    }

    public bool HasActiveBracket()
    {
      return myBrackets.Count > 0;
    }

    public LocalHistoryBracket CreateBracket(string name)
    {
      return new LocalHistoryBracket(name, this);
    }

    public virtual void RegisterBracket(LocalHistoryBracket bracket)
    {
      lock (myBrackets)
      {
        // Dictionary.Add throws if the same bracket is registered twice.
        myBrackets.Add(bracket, new List<ILocalHistoryItem>());
      }
    }

    public virtual void DisposeBracket(LocalHistoryBracket bracket)
    {
      try
      {
        // The before signal fires outside the lock, and the finally block fires the after signal
        // even when the bracket is missing or combining throws.
        BeforeBracketDisposed.Fire(bracket);
        lock (myBrackets)
        {
          List<ILocalHistoryItem> value;
          if (!myBrackets.TryGetValue(bracket, out value))
          {
            AfterBracketDisposed.Fire(bracket);
            throw new System.InvalidOperationException("Bracket is missing");
          }

          myBrackets.Remove(bracket);
          // Each disposal gets a fresh GUID branch id, so two brackets with the same name still
          // yield distinct bracket items.
          string branchId = System.Guid.NewGuid().ToString();
          var bracketItem = myBracketProvider.CreateBracketItem(branchId, bracket.Name, 0);
          // The collected items, possibly none, are combined under the bracket item with the
          // current local time, and the result goes out as a one-element array tagged with the
          // combined provider's Id.
          var combinedItem = myCombinedProvider.Combine(bracketItem, value.ToArray(), System.DateTime.Now);
          BracketedItemAvailable.Fire(Pair.Of(myCombinedProvider.Id, new ILocalHistoryItem[] {combinedItem}));
        }
      }
      finally
      {
        AfterBracketDisposed.Fire(bracket);
      }
    }

    public virtual void RegisterItem(ILocalHistoryItem item)
    {
      lock (myBrackets)
      {
        // With no open bracket the item is not kept here.
        if (myBrackets.Count == 0)
          return;

        // Every open bracket receives the item, so with nested brackets one item appears in each
        // of them.
        foreach (KeyValuePair<LocalHistoryBracket, List<ILocalHistoryItem>> pair in myBrackets)
          pair.Value.Add(item);
      }
    }

      public ISignal<Pair<string, ILocalHistoryItem[]>> BracketedItemAvailable { get; private set; }
    public ISignal<LocalHistoryBracket> BeforeBracketDisposed { get; private set; }
    public ISignal<LocalHistoryBracket> AfterBracketDisposed { get; private set; }
  }
}
