// Stand-in for the platform's base of a WPF view of a view model: the IDE's view registry creates the view for a view
// model of its type, and the view renders its content for the view model it is given, for the lifetime it shows it.
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.Automation
{
  public abstract class ViewControl<TViewModel> : ContentControl, IView<TViewModel> where TViewModel : class, IAutomation
  {
    private LifetimeDefinition myRendering;

    protected ViewControl()
    {
      DataContextChanged += (sender, args) => Render(args.NewValue as TViewModel);
    }

    /// <summary>Renders the content for the view model; the lifetime ends when another view model is shown.</summary>
    protected abstract UIElement OnRenderView(Lifetime lifetime, TViewModel viewModel);

    private void Render(TViewModel viewModel)
    {
      myRendering?.Terminate();
      myRendering = null;
      Content = null;
      if (viewModel == null) return;
      myRendering = new LifetimeDefinition();
      Content = OnRenderView(myRendering.Lifetime, viewModel);
    }
  }
}
