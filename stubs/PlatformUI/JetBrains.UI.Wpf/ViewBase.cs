// Stand-in for the platform's base of a WPF view of a view model: the IDE's view registry makes the view for a view model
// of its type, and the view renders its content for the view model it is given as its data context.
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.UI.Wpf
{
  public abstract class ViewBase<TViewModel> : ContentControl, IView<TViewModel> where TViewModel : class, IAutomation
  {
    protected ViewBase()
    {
      DataContextChanged += (sender, args) => Content = args.NewValue is TViewModel viewModel ? OnRenderView(viewModel) : null;
    }

    protected abstract UIElement OnRenderView(TViewModel viewModel);
  }
}
