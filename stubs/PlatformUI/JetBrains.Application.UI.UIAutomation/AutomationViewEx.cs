// Stand-in for the platform's creation of a view of a view model: a presenter of the view model, which WPF shows
// through the view that the IDE's view registry holds for the view model's type.
using System.Windows.Controls;

namespace JetBrains.Application.UI.UIAutomation
{
  public static class AutomationViewEx
  {
    public static ContentPresenter CreateView(this IAutomation automation) => new ContentPresenter { Content = automation };
  }
}
