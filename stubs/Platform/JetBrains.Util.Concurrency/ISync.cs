// Stand-in for the platform's one side of a lock (reading or writing): held while its cookie lasts, taken without
// waiting where it is free, and the checks that the calling thread holds it.
using System;

namespace JetBrains.Util.Concurrency
{
  public interface ISync
  {
    IDisposable Using();

    /// <summary>Takes the side where it is free now; whether it was taken (then Exit lets it go).</summary>
    bool TryEnter();

    void Exit();

    /// <summary>Throws unless the calling thread may read under the lock.</summary>
    void AssertReadAccess();

    /// <summary>Throws unless the calling thread holds the lock for writing.</summary>
    void AssertWriteAccess();
  }
}
