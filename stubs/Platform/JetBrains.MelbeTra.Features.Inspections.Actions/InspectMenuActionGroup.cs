// Stand-in for the product's Inspect menu (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Inspections.Actions
{
  public class InspectMenuActionGroup : IAction
  {
  }
}
