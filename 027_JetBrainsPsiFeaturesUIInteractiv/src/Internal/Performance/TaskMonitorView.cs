using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.Performance
{
  /// <summary>
  /// The task monitor window's view: its data context, the monitor's view model, shown in the theme's look; the window
  /// holds it as its control.
  /// </summary>
  public class TaskMonitorView : UserControl
  {
    public TaskMonitorView([NotNull] ITheming theming)
    {
      Content = new ContentPresenter();
      ((ContentPresenter) Content).SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding());
      theming.PrepareFrameworkElement(this);
    }

    public static explicit operator EitherControl(TaskMonitorView view) => new EitherControl(JetBrains.Lifetimes.Lifetime.Eternal, view);
  }
}
