// Stand-in for the product's search engine of declared elements (the engine is not rebuilt): it knows the type
// hierarchy of compiled code (CompiledTypeElements), in the solution of the domain; a type's base elements are its
// direct super types.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Search
{
  public class Finder : IFinder
  {
    public IEnumerable<ITypeElement> FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IProgressIndicator progress) =>
      typeElement is CompiledTypeElements.TypeElement compiled && searchDomain is SearchDomainFactory.SolutionDomain domain &&
      domain.Solution == compiled.Solution
        ? domain.Solution.GetComponent<CompiledTypeElements>().GetImmediateInheritors(compiled)
        : Enumerable.Empty<ITypeElement>();

    public IEnumerable<IDeclaredElement> FindImmediateBaseElements(ITypeElement typeElement, IProgressIndicator progress, bool includeObject) =>
      typeElement.GetSuperTypeElements();
  }
}
