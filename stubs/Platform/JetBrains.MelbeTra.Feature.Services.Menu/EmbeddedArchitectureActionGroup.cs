// Stand-in for the product's group of the architecture's actions embedded in other menus (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  public class EmbeddedArchitectureActionGroup : IAction
  {
  }
}
