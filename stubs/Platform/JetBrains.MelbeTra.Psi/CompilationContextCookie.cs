// Stand-in for the platform's cookie of the context that the PSI resolves in while it is held; the stand-ins resolve in
// no context, so the cookie holds nothing.
using System;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class CompilationContextCookie : IDisposable
  {
    private CompilationContextCookie()
    {
    }

    /// <summary>The context held on this thread: none here.</summary>
    public static object GetContext() => null;

    /// <summary>Whether a context is set explicitly (none is set here).</summary>
    public static bool IsContextExplicit() => GetContext() != null;

    public static CompilationContextCookie GetOrCreate(object resolveContext) => new CompilationContextCookie();

    public static CompilationContextCookie GetExplicitUniversalContextIfNotSet() => new CompilationContextCookie();

    public void Dispose()
    {
    }
  }
}
