/*
 * Gathers every ILocalHistoryAction component of the solution once, at construction, and answers
 * which of them are available for a given item, either all of them or only those of one action
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryActionManager : ILocalHistoryActionManager
  {
    private readonly ICollection<ILocalHistoryAction> myActions;
    private readonly ILocalHistoryManager myHistoryManager;

    public LocalHistoryActionManager(ISolution solution, ILocalHistoryManager historyManager)
    {
      myHistoryManager = historyManager;
      myActions = new List<ILocalHistoryAction>();

      myActions.AddRange(solution.GetComponents<ILocalHistoryAction>());
    }

    #region ILocalHistoryActionManager Members

    public IEnumerable<TAction> GetAvailableActions<TAction>(ILocalHistoryItem item) where TAction : class, ILocalHistoryAction
    {
      // The queries are deferred: IsAvailable runs when the result is enumerated, and again on
      // each enumeration, so availability is judged at that time.
      return from action in myActions.OfType<TAction>()
             where action.IsAvailable(item, myHistoryManager)
             select action;
    }

    public IEnumerable<ILocalHistoryAction> GetAvailableActions(ILocalHistoryItem item)
    {
      return from action in myActions
             where action.IsAvailable(item, myHistoryManager)
             select action;
    }

    #endregion
  }
}
