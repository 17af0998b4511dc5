// Stand-in for the platform's task completion source bound to a lifetime: its task is cancelled when the lifetime ends
// before a result is set.
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Concurrency.Threading.Tasks
{
  public class LifetimedTaskCompletionSource<T> : TaskCompletionSource<T>
  {
    public LifetimedTaskCompletionSource(Lifetime lifetime)
    {
      lifetime.OnTermination(() => TrySetCanceled());
    }
  }
}
