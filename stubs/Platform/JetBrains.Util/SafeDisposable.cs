// Stand-in for the platform's base of objects that hold unmanaged resources: the resources are released once, on the
// first Dispose.
using System;

namespace JetBrains.Util
{
  public abstract class SafeDisposable : IDisposable
  {
    /// <summary>The flag says whether a finalizer should release the resources too; the stand-ins keep none.</summary>
    protected SafeDisposable(bool finalizable)
    {
    }

    public bool IsDisposed { get; protected set; }

    protected abstract void DisposeUnmanagedResources();

    public void Dispose()
    {
      if (IsDisposed)
        return;
      DisposeUnmanagedResources();
      IsDisposed = true;
    }
  }
}
