// Stand-in for the product's Architecture menu (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  public class ArchitectureMenu : IAction
  {
  }
}
