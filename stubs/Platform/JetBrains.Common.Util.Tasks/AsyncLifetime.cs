// Stand-in for the profilers' lifetime of asynchronous work, nested in a lifetime.
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.Tasks
{
  public sealed class AsyncLifetime
  {
    /// <summary>The name is for reading only.</summary>
    public AsyncLifetime(Lifetime lifetime, string name)
    {
      Lifetime = lifetime;
    }

    public Lifetime Lifetime { get; }
  }
}
