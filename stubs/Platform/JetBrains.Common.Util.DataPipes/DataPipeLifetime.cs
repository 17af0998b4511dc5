// Stand-in for the profilers' lifetime of a data pipe's stages, on the side of the process that runs them.
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  public sealed class DataPipeLifetime
  {
    public DataPipeLifetime(Lifetime lifetime)
    {
      Lifetime = lifetime;
    }

    public Lifetime Lifetime { get; }
  }
}
