// Stand-in for the language engine's transaction over its code model (the engine is not rebuilt): changes made inside
// it are committed, with the caches updated, when it is disposed; here there is nothing to commit.
using System;

namespace JetBrains.MelbeTra.Psi.Transactions
{
  public sealed class PsiTransactionCookie : IDisposable
  {
    public static PsiTransactionCookie CreateAutoCommitCookieWithCachesUpdate(IPsiServices psiServices, string name) => new PsiTransactionCookie();

    public void Dispose()
    {
    }
  }
}
