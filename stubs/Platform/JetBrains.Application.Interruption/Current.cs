// Stand-in for the platform's interruption of the current thread's long work by the user's input: suspended until the
// cookie is disposed (the stand-ins interrupt no work, so there is nothing to suspend).
using System;

namespace JetBrains.Application.Interruption
{
  public static class Current
  {
    public static IDisposable Suspend() => new Cookie();

    private sealed class Cookie : IDisposable
    {
      public void Dispose()
      {
      }
    }
  }
}
