using System.Collections.Generic;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>What can be done with a history item from its context menu or by default.</summary>
  public interface ILocalHistoryAction
  {
    string Name { get; }

    bool IsAvailable(ILocalHistoryItem item, ILocalHistoryManager historyManager);

    void Execute(ILocalHistoryItem item, ILocalHistoryManager historyManager);
  }

  public interface IViewAtRevisionAction : ILocalHistoryAction
  {
  }

  public interface INavigateAction : ILocalHistoryAction
  {
  }

  public interface IViewAsDiffAction : ILocalHistoryAction
  {
  }

  /// <summary>Undoes an item; the item that records the revert is given back, or null when it failed.</summary>
  public interface IRevertAction : ILocalHistoryAction
  {
    ILocalHistoryItem DoRevert(ILocalHistoryItem item, bool includeCurrentItem, ILocalHistoryManager historyManager,
      ICollection<string> errorList);
  }

  public interface ILocalHistoryActionManager
  {
    IEnumerable<TAction> GetAvailableActions<TAction>(ILocalHistoryItem item) where TAction : class, ILocalHistoryAction;

    IEnumerable<ILocalHistoryAction> GetAvailableActions(ILocalHistoryItem item);
  }

  /// <summary>Shows a text item's change as the difference of the file before and after it.</summary>
  public interface ILocalHistoryDiffViewer
  {
    void OpenAsDiff(TextHistoryItem item);
  }
}
