/*
 * Declares data-context keys for the local history UI and, per solution, registers rules that fill
 * them for the given lifetime. The item rule reads the tree browser's selected nodes. The actions
 * rule asks the local history action manager what applies to that item. The manager rule returns
 * the injected manager. The item and actions rules yield null outside a local history tree or when
 * nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public static class LocalHistoryDataConstants
  {
    public static readonly DataConstant<ILocalHistoryItem> LOCAL_HISTORY_ITEM =
      new DataConstant<ILocalHistoryItem>("LocalHistory.Items");
    public static readonly DataConstant<ILocalHistoryManager> LOCAL_HISTORY_MANAGER = 
      new DataConstant<ILocalHistoryManager>("LocalHistory.Manager");
    public static readonly DataConstant<IList<ILocalHistoryAction>> LOCAL_HISTORY_AVAILABLE_ACTIONS =
      new DataConstant<IList<ILocalHistoryAction>>("LocalHistory.AvailableActions");
  }

  [SolutionComponent]
  public sealed class LocalHistoryDataRules
  {
    private readonly ILocalHistoryActionManager myActionManager;
    public LocalHistoryDataRules(
      Lifetime lifetime,
      JetBrains.Application.UI.Actions.ActionManager.IActionManager actionManager, 
      ILocalHistoryManager localHistoryManager,
      ILocalHistoryActionManager localHistoryActionManager)
    {
      myActionManager = localHistoryActionManager;
      actionManager.DataContexts.RegisterDataRule
        (lifetime, "BrowserToLocalHistoryItems", LocalHistoryDataConstants.LOCAL_HISTORY_ITEM,
        GetLocalHistoryItem);
      actionManager.DataContexts.RegisterDataRule
        (lifetime, "BrowserToAvailableActions", LocalHistoryDataConstants.LOCAL_HISTORY_AVAILABLE_ACTIONS,
        GetAvailableActions);
      actionManager.DataContexts.RegisterDataRule
        (lifetime, "GetLocalHistoryManager", LocalHistoryDataConstants.LOCAL_HISTORY_MANAGER,
        context=>localHistoryManager);
    }

    /// <summary>
    /// Depends on GetLocalHistoryItem, so actions are listed only for the first selected history
    /// item.
    /// </summary>
    private IList<ILocalHistoryAction> GetAvailableActions(IDataContext arg)
    {
      var historyItem = GetLocalHistoryItem(arg);
      if (historyItem == null)
        return null;

      var availableActions = myActionManager.GetAvailableActions<ILocalHistoryAction>(historyItem).ToList();

      return availableActions;
    }

    private ILocalHistoryItem GetLocalHistoryItem(IDataContext dataContext)
    {
      var descriptor = dataContext.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as LocalHistoryTreeModelDescriptor;
      if (descriptor == null)
        return null;

      var nodes = dataContext.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null || nodes.Count == 0)
        return null;

      // Nodes whose value is not a history item are skipped. When several are selected, the first
      // history item wins.
      var items = nodes.Select(a => (object) a.DataValue).OfType<ILocalHistoryItem>();

      return items.FirstOrDefault();
    }
  }
}
