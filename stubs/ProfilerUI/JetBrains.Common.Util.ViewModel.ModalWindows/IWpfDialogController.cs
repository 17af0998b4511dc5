// Stand-in for the profiler's controller of WPF dialogs: it shows a modal window's view model and returns once the
// window is closed.
namespace JetBrains.Common.Util.ViewModel.ModalWindows
{
  public interface IWpfDialogController
  {
    void ShowDialog(IModalWindowViewModel viewModel);
  }
}
