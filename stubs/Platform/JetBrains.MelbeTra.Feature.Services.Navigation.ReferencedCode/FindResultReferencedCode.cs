// Stand-in for the product's result of a search of referenced code: the element used, the reference that uses it and the
// kind of use.
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ReferencedCode
{
  public class FindResultReferencedCode : FindResult
  {
    public FindResultReferencedCode(IDeclaredElement targetElement, IReference reference, ReferencedCodeKind kind)
    {
      TargetElement = targetElement;
      Reference = reference;
      Kind = kind;
    }

    public IDeclaredElement TargetElement { get; }

    public IReference Reference { get; }

    public ReferencedCodeKind Kind { get; }
  }
}
