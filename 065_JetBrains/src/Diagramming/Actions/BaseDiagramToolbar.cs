using JetBrains.Application.Infra;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Diagramming.Actions
{
  /// <summary>
  /// The group name must match the descriptor's GetActionGroupName default for the toolbar to be
  /// built.
  /// </summary>
  [ActionGroup("BaseDiagramToolbar", ActionGroupInsertStyles.Embedded, Id = 6348, Text = "BaseDiagramToolbar")]
  public class BaseDiagramToolbar : IAction //Every action that is regitered in this group will appear on shared toolbar.
  {
    public BaseDiagramToolbar(
      UndoActionHandler undo,
      RedoActionHandler redo,
      ExportToPictureAction exportToPictureAction
      )
    {
    }
  }
}
