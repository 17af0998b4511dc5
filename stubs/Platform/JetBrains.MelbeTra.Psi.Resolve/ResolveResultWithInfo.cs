// Stand-in for the product's outcome of resolving a reference: the element it refers to (null for none) and the error.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public class ResolveResultWithInfo
  {
    public ResolveResultWithInfo(IDeclaredElement declaredElement, ResolveErrorType errorType)
    {
      DeclaredElement = declaredElement;
      ResolveErrorType = errorType;
    }

    public IDeclaredElement DeclaredElement { get; }

    public ResolveErrorType ResolveErrorType { get; }
  }
}
