// Stand-in for WPF's dispatcher of a thread's work (WindowsBase; test-only WPF under Mono, see the project): one for each
// thread; work asked for at once runs at once on its thread, and work queued is not run, for no message loop runs here.
namespace System.Windows.Threading
{
  public sealed class Dispatcher
  {
    [ThreadStatic]
    private static Dispatcher ourCurrent;

    private Dispatcher()
    {
      Thread = global::System.Threading.Thread.CurrentThread;
    }

    public static Dispatcher CurrentDispatcher => ourCurrent ?? (ourCurrent = new Dispatcher());

    public global::System.Threading.Thread Thread { get; }

    public bool CheckAccess() => global::System.Threading.Thread.CurrentThread == Thread;

    public DispatcherOperation BeginInvoke(Delegate method, params object[] args) => BeginInvoke(method, DispatcherPriority.Normal, args);

    public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method) => BeginInvoke(method, priority);

    public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg) => BeginInvoke(method, priority, arg);

    public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg, params object[] args)
    {
      var all = new object[args.Length + 1];
      all[0] = arg;
      args.CopyTo(all, 1);
      return BeginInvoke(method, priority, all);
    }

    public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args) =>
      new DispatcherOperation(method ?? throw new ArgumentNullException(nameof(method)), args);

    /// <summary>Runs the work on this dispatcher's thread now, and gives its result.</summary>
    public object Invoke(DispatcherPriority priority, Delegate method)
    {
      if (!CheckAccess())
        throw new InvalidOperationException("The work of a dispatcher runs on its own thread here.");
      return new DispatcherOperation(method ?? throw new ArgumentNullException(nameof(method)), null).Invoke();
    }
  }
}
