// Stand-in for the platform's creation of a view of a view model of a known type: a presenter of the view model, which
// WPF shows through the view that the IDE's view registry holds for the view model's type.
using System.Windows.Controls;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.UI.SrcView.Automation
{
  public static class AutomationViewOfTypeEx
  {
    public static ContentPresenter CreateView<TAutomation>(this TAutomation automation) where TAutomation : class, IAutomation =>
      new ContentPresenter { Content = automation };
  }
}
