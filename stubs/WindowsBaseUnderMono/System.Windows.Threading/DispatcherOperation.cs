// Stand-in for WPF's work queued on a dispatcher (WindowsBase; test-only WPF under Mono, see the project): the delegate
// and its arguments, run when the dispatcher runs it.
namespace System.Windows.Threading
{
  public sealed class DispatcherOperation
  {
    private readonly Delegate myMethod;
    private readonly object[] myArgs;

    internal DispatcherOperation(Delegate method, object[] args)
    {
      myMethod = method;
      myArgs = args;
    }

    internal object Invoke()
    {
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
