// Stand-in for the stack trace explorer's resolve of an identifier: the declared element it most likely names, or null.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes
{
  public sealed class IdentifierResolveState
  {
    public IdentifierResolveState(IDeclaredElement mainCandidate)
    {
      MainCandidate = mainCandidate;
    }

    public IDeclaredElement MainCandidate { get; }
  }
}
