// Stand-in for WPF's object of a thread's dispatcher (WindowsBase; test-only WPF under Mono, see the project): the
// dispatcher of the thread it was made on.
namespace System.Windows.Threading
{
  public abstract class DispatcherObject
  {
    protected DispatcherObject()
    {
      Dispatcher = Dispatcher.CurrentDispatcher;
    }

    public Dispatcher Dispatcher { get; }
  }
}
