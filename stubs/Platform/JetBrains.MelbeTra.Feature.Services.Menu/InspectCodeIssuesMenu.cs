// Stand-in for the product's menu of inspecting code issues.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  [ActionGroup("InspectCodeIssuesMenu", ActionGroupInsertStyles.Submenu, Text = "Code Issues")]
  public class InspectCodeIssuesMenu : IAction
  {
  }
}
