// Stand-in for the language engine's compilation context of a resolve context, made until disposed.
namespace JetBrains.MelbeTra.Psi
{
  public static class ResolveContextCookieEx
  {
    public static CompilationContextCookie GetOrCreate(this object resolveContext) => CompilationContextCookie.GetOrCreate(resolveContext);
  }
}
