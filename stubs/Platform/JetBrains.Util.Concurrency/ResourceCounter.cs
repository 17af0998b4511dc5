// Stand-in for the platform's counter of holders of a resource: each cookie holds it until disposed.
using System.Threading;

namespace JetBrains.Util.Concurrency
{
  public class ResourceCounter
  {
    private int myValue;

    /// <summary>The cookies not disposed yet.</summary>
    public int Value => Volatile.Read(ref myValue);

    public ResourceCounterCookie Cookie()
    {
      Interlocked.Increment(ref myValue);
      return new ResourceCounterCookie(this);
    }

    internal void Release() => Interlocked.Decrement(ref myValue);
  }
}
