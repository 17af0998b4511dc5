// Stand-in for the platform's view model of a control that is shown as it is.
namespace JetBrains.Application.UI.UIAutomation
{
  public class AutomationWrapper : AAutomation
  {
    public AutomationWrapper(object control)
    {
      Control = control;
    }

    public object Control { get; }
  }
}
