/*
 * Builds a WPF context menu for one history item, with one entry for each action that the
 * solution's LocalHistoryActionManager reports as available for that item; each entry's command
 * runs its action on the item with the history manager.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using JetBrains.Application.UI.Commands;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public class ItemCommands
  {
    private readonly ILocalHistoryItem myItem;
    private readonly ILocalHistoryManager myHistoryManager;
    private ObservableCollection<MenuItem> myContextMenu;

    public ItemCommands(ILocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      myItem = item;
      myHistoryManager = historyManager;
    }

    private ObservableCollection<MenuItem> BuildContextMenu()
    {
      var result = new ObservableCollection<MenuItem>();

      var actionManager = myHistoryManager.Solution.GetComponent<LocalHistoryActionManager>();
      foreach (ILocalHistoryAction action in actionManager.GetAvailableActions(myItem))
      {
        // Copied on each pass so that each command's lambda captures its own action.
        ILocalHistoryAction actionCopy = action;
        DelegateCommand command = new DelegateCommand(() => actionCopy.Execute(myItem, myHistoryManager));
        result.Add(new MenuItem { Command = command, Header = actionCopy.Name });
      }
      return result;
    }

    public ObservableCollection<MenuItem> ContextMenu
    {
      // Built on first access and then cached, so the menu reflects which actions were available
      // at that moment only.
      get { return myContextMenu ?? (myContextMenu = BuildContextMenu()); }
    }
  }
}
