// Stand-in for the profiler's controller of WPF dialogs (a host's window, not rebuilt): a window with the view model's
// title shows the view model, whose templates the product's resources give, and closes when its signal fires.
using System.Windows;
using JetBrains.Application;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.ViewModel.ModalWindows.Impl
{
  [ShellComponent]
  public class WpfDialogController : IWpfDialogController
  {
    public void ShowDialog(IModalWindowViewModel viewModel)
    {
      var window = new Window
      {
        Title = viewModel.Title,
        Content = viewModel,
        SizeToContent = SizeToContent.WidthAndHeight,
        WindowStartupLocation = WindowStartupLocation.CenterScreen
      };
      var shown = new LifetimeDefinition();
      viewModel.CloseWindowSignal.Advise(shown.Lifetime, _ => window.Close());
      window.ShowDialog();
      shown.Terminate();
    }
  }
}
