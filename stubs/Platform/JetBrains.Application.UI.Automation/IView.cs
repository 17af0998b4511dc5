// Stand-in for the platform's mark of a view (a WPF control) of a view model type, which the IDE's view registry
// creates to show a view model of that type.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.Application.UI.Automation
{
  public interface IView<out TViewModel> where TViewModel : IAutomation
  {
  }
}
