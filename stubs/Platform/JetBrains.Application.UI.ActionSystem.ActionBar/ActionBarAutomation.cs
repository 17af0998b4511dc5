// Stand-in for the platform's view model of a tool bar of an action group's actions.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public sealed class ActionBarAutomation : JetBrains.Application.UI.UIAutomation.AAutomation
  {
    public ActionBarAutomation(IActionBarManager actionBarManager, string actionGroupId)
    {
      ActionBarManager = actionBarManager;
      ActionGroupId = actionGroupId;
    }

    public IActionBarManager ActionBarManager { get; }

    public string ActionGroupId { get; }
  }
}
