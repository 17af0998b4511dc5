// Stand-in for the product's group of the hierarchies' actions in the context menu of a project (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Actions
{
  public class IntoSolutionItemGroup_Hierarchies_Project : IAction
  {
  }
}
