// Stand-in for the product's group of the actions on a project's references (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  public class ActionsOnProjectReferencesActionGroup : IAction
  {
  }
}
