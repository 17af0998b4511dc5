// Stand-in for the profiler's view model of a modal window that hosts other content: its lifetime, title and the signal
// that closes it.
using JetBrains.Common.Util.ViewModel.ModalWindows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Profiler.Editor.Windows.WPF.ViewModels
{
  public class HostWindowViewModel : IModalWindowViewModel
  {
    public HostWindowViewModel(Lifetime lifetime, ISignal<bool> closeWindowSignal)
    {
      Lifetime = lifetime;
      CloseWindowSignal = closeWindowSignal;
    }

    public Lifetime Lifetime { get; }

    public string Title { get; set; }

    public ISignal<bool> CloseWindowSignal { get; }
  }
}
