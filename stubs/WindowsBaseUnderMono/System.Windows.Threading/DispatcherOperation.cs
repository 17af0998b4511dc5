// Stand-in for WPF's work queued on a dispatcher (WindowsBase; test-only WPF under Mono, see the project): the delegate
// and its arguments, run once when the dispatcher runs it.
namespace System.Windows.Threading
{
  public sealed class DispatcherOperation
  {
    private readonly Delegate myMethod;
    private readonly object[] myArgs;
    private bool myDone;

    internal DispatcherOperation(DispatcherPriority priority, Delegate method, object[] args)
    {
      Priority = priority;
      myMethod = method;
      myArgs = args;
    }

    internal DispatcherPriority Priority { get; }

    internal object Invoke()
    {
      if (myDone)
        return null;
      myDone = true;
      try
      {
        return myMethod.DynamicInvoke(myArgs);
      }
      catch (Reflection.TargetInvocationException exception) when (exception.InnerException != null)
      {
        Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
        throw;
      }
    }
  }
}
