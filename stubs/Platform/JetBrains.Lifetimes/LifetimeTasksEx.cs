// Stand-in for the platform's tasks bound to a lifetime: a completion source cancelled when the lifetime ends, and work
// run in a nested lifetime that ends when the work does.
using System;
using System.Threading.Tasks;

namespace JetBrains.Lifetimes
{
  public static class LifetimeTasksEx
  {
    public static TaskCompletionSource<T> CreateTaskCompletionSource<T>(this Lifetime lifetime)
    {
      var source = new TaskCompletionSource<T>();
      lifetime.OnTermination(() => source.TrySetCanceled());
      return source;
    }

    public static async Task<T> UsingNestedAsync<T>(this Lifetime lifetime, Func<Lifetime, Task<T>> work)
    {
      var nested = lifetime.CreateNested();
      try
      {
        return await work(nested.Lifetime);
      }
      finally
      {
        nested.Terminate();
      }
    }
  }
}
