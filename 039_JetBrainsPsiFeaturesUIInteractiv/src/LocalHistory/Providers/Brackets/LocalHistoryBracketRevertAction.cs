/*
 * Reverting a bracket item performs no undo of its own. It returns a new reverted bracket item
 * with a fresh GUID id, the name "Reverted '<name>'", zero files and the current time, owned by
 * the original item's provider.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  [SolutionComponent]
  public class LocalHistoryBracketRevertAction : RevertActionBase<LocalHistoryBracketItem>
  {
    public LocalHistoryBracketRevertAction(IShellLocks shellLocks, Lifetime lifetime)
      : base(shellLocks, lifetime)
    {
    }

    /// <summary>
    /// The error list is never written, so this revert reports no errors.
    /// </summary>
    protected override ILocalHistoryItem DoRevert(LocalHistoryBracketItem item, bool includeCurrentItem,
      ILocalHistoryManager historyManager,
      ICollection<string> errorList)
    {
      return new RevertedLocalHistoryBracketItem(Guid.NewGuid().ToString(),
        $"Reverted '{item.Name}'", 0, DateTime.Now, item.OriginatingProvider);
    }
  }
}
