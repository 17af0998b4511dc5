// Stand-in for the platform's cookie of a resource counter: disposing it (once) releases the hold.
using System;
using System.Threading;

namespace JetBrains.Util.Concurrency
{
  public sealed class ResourceCounterCookie : IDisposable
  {
    private ResourceCounter myCounter;

    internal ResourceCounterCookie(ResourceCounter counter)
    {
      myCounter = counter;
    }

    public void Dispose() => Interlocked.Exchange(ref myCounter, null)?.Release();
  }
}
