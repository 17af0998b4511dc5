// Stand-in for the product's group of the Inspect entries in the editor's context menu (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Inspections.Actions
{
  public class IntoInspectContextMenu : IAction
  {
  }
}
