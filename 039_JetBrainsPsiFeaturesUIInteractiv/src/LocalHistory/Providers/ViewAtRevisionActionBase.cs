using System.Collections.Generic;
using System.Text;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers
{
  /// <summary>
  /// Represents an action item which can be executed for a given local history item by the context menu
  /// popped up in a local history view.
  /// </summary>
  /// <typeparam name="TItem">type of the history item to be supported</typeparam>
  public abstract class ViewAtRevisionActionBase<TItem> : LocalHistoryActionBase<TItem>, IViewAtRevisionAction 
    where TItem : class, ILocalHistoryItem
  {
    public override string Name
    {
      get { return "View At Revision"; }
    }
  }

  /// <summary>
  /// Represents an action item which can be executed for a given local history item by the context menu
  /// popped up in a local history view.
  /// </summary>
  /// <typeparam name="TItem">type of the history item to be supported</typeparam>
  public abstract class RevertActionBase<TItem> : LocalHistoryActionBase<TItem>, IRevertAction
    where TItem : class, ILocalHistoryItem
  {
    protected readonly IShellLocks myShellLocks;
    protected readonly Lifetime myLifetime;

    protected abstract ILocalHistoryItem DoRevert(TItem item, bool includeCurrentItem, ILocalHistoryManager historyManager, ICollection<string> errorList);

    protected RevertActionBase(IShellLocks shellLocks, Lifetime lifetime)
    {
      myShellLocks = shellLocks;
      myLifetime = lifetime;
    }

    public override string Name
    {
      get { return "Revert"; }
    }

    protected override bool IsAvailable(TItem item, ILocalHistoryManager historyManager)
    {
      return item.IsValid();
    }

    protected override void Execute(TItem item, ILocalHistoryManager historyManager)
    {
      // Reverting runs later under a read lock queued for this lifetime; Execute returns before
      // the revert has happened.
      myShellLocks.QueueReadLock(myLifetime, "Reverting",
        () =>
        {
          // The cookie stays alive for the whole revert and registration, so the changes made here
          // can be recognised as coming from a revert.
          using (new LocalHistoryRevertCookie())
          {
            ICollection<string> errorList = new List<string>();
            ILocalHistoryItem revertItem = DoRevert(item, IncludeCurrentItem, historyManager, errorList);
            if (errorList.Count > 0)
            {
              var errorBuilder = new StringBuilder();
              foreach (string error in errorList)
                errorBuilder.AppendLine(error);

              // Local revert was unsuccessful, or might have had issues, show the messages to the user
              myShellLocks.Dispatcher.BeginInvoke(myLifetime, "LocalHistoryManager.ShowRevertErrors", () =>
              {
                const string failedMessage = "Revert Failed";
                const string successMessage = "Problems During Revert"; 
                // A null result means the revert produced nothing, so errors are reported as a
                // failure; otherwise the revert went through with warnings.
                string message = revertItem == null ? failedMessage : successMessage;
                MessageBox.ShowExclamation(errorBuilder.ToString(), message);
              });
            }

            if (revertItem != null)
            {
              // Only a non-null revert result is recorded, so a failed revert leaves no new
              // history entry.
              historyManager.RegisterHistoryItem(revertItem);
            }
          }
        });
    }

    /// <summary>
    /// Non-generic entry point: an item of another type yields null instead of throwing.
    /// </summary>
    public ILocalHistoryItem DoRevert(ILocalHistoryItem item, bool includeCurrentItem, ILocalHistoryManager historyManager, ICollection<string> errorList)
    {
      var typedItem = item as TItem;
      return typedItem == null ? null : DoRevert(typedItem, includeCurrentItem, historyManager, errorList);
    }

    /// <summary>
    /// Whether the current item is included when reverting.
    /// </summary>
    protected virtual bool IncludeCurrentItem
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Represents an action item which can be executed for a given local history item by the context menu
  /// popped up in a local history view.
  /// </summary>
  /// <typeparam name="TItem">type of the history item to be supported</typeparam>
  public abstract class NavigateActionBase<TItem> : LocalHistoryActionBase<TItem>, INavigateAction
    where TItem : class, ILocalHistoryItem
  {
    public override string Name
    {
      get { return "Navigate"; }
    }
  }

  /// <summary>
  /// Represents an action item which can be executed for a given local history item by the context menu
  /// popped up in a local history view.
  /// </summary>
  /// <typeparam name="TItem">type of the history item to be supported</typeparam>
  public abstract class ViewAsDiffActionBase<TItem> : LocalHistoryActionBase<TItem>, IViewAsDiffAction
    where TItem : class, ILocalHistoryItem
  {
    public override string Name
    {
      get { return "View As Diff"; }
    }
  }
}
