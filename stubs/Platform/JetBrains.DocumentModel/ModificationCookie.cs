// Stand-in for the platform's cookie of making a document writable: whether it succeeded, and the end of the writable
// state when disposed.
using System;

namespace JetBrains.DocumentModel
{
  public sealed class ModificationCookie : IDisposable
  {
    private Action myRelease;

    public ModificationCookie(EnsureWritableResult result, Action release = null)
    {
      EnsureWritableResult = result;
      myRelease = release;
    }

    public EnsureWritableResult EnsureWritableResult { get; }

    public void Dispose()
    {
      myRelease?.Invoke();
      myRelease = null;
    }
  }
}
