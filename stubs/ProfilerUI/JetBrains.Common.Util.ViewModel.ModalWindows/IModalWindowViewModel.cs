// Stand-in for the profiler's view model of a modal window: its title, and the signal that closes it.
using JetBrains.DataFlow;

namespace JetBrains.Common.Util.ViewModel.ModalWindows
{
  public interface IModalWindowViewModel
  {
    string Title { get; }

    ISignal<bool> CloseWindowSignal { get; }
  }
}
