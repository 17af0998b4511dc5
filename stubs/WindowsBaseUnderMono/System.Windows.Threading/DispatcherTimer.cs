// Stand-in for WPF's timer of a dispatcher (WindowsBase; test-only WPF under Mono, see the project): its interval,
// whether it runs, and the handlers of its ticks; its ticks come from the dispatcher's message loop, and none runs
// here.
namespace System.Windows.Threading
{
  public class DispatcherTimer
  {
    public DispatcherTimer()
    {
      Dispatcher = Dispatcher.CurrentDispatcher;
    }

    public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
    {
      if (interval < TimeSpan.Zero)
        throw new ArgumentOutOfRangeException(nameof(interval));
      Dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
      Interval = interval;
      Tick += callback ?? throw new ArgumentNullException(nameof(callback));
      Start();
    }

    public Dispatcher Dispatcher { get; }

    public TimeSpan Interval { get; set; }

    public bool IsEnabled { get; set; }

    public event EventHandler Tick;

    public void Start() => IsEnabled = true;

    public void Stop() => IsEnabled = false;
  }
}
