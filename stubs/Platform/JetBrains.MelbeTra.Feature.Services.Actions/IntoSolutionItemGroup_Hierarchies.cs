// Stand-in for the product's group of the hierarchies' actions in the context menu of the solution's items (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Actions
{
  public class IntoSolutionItemGroup_Hierarchies : IAction
  {
  }
}
