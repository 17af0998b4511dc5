// Stand-in for the commercial code editor's base of an object disposed once.
using System;

namespace ActiproSoftware.Text.Utility
{
  public abstract class DisposableObject : IDisposable
  {
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }
}
