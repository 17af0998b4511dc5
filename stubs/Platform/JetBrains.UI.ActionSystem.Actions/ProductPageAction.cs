// Stand-in for the platform's action that opens the product's web page (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.UI.ActionSystem.Actions
{
  [Action("Product &Web Page")]
  public class ProductPageAction : IAction
  {
  }
}
