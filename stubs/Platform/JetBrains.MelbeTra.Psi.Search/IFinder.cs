// Stand-in for the product's search engine of declared elements: a type's immediate inheritors in a domain, and its
// immediate base types.
using System.Collections.Generic;
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Psi.Search
{
  public interface IFinder
  {
    IEnumerable<ITypeElement> FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IProgressIndicator progress);

    /// <summary>Those of the super types that are known; the flag is for reading only.</summary>
    IEnumerable<IDeclaredElement> FindImmediateBaseElements(ITypeElement typeElement, IProgressIndicator progress, bool includeObject);
  }
}
