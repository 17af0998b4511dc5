// Stand-in for the platform's holder of a control that is either a WinForms control or a WPF element, as an options
// page or a tool window shows it (the host draws it).
namespace JetBrains.Application.UI.UIAutomation
{
  public class EitherControl
  {
  }
}
