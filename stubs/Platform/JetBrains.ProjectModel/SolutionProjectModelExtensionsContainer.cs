// Stand-in for the platform's container of the solution's extensions of the project model: the parts of the catalog
// marked [SolutionProjectModelExtension], made with the solution's components.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel
{
  [SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class SolutionProjectModelExtensionsContainer
  {
    private readonly ComponentContainer myExtensions;

    public SolutionProjectModelExtensionsContainer(Lifetime lifetime, ShellPartCatalogSet catalogSet, IComponentContainer solutionContainer)
    {
      myExtensions = new ComponentContainer(lifetime, "SolutionProjectModelExtensions")
        .RegisterCatalog<SolutionProjectModelExtensionAttribute>(catalogSet).ChainTo(solutionContainer);
    }

    /// <summary>The extensions of the type that the predicate takes, here only (not from the solution).</summary>
    public IEnumerable<T> GetParts<T>(Func<T, bool> predicate) =>
      myExtensions.GetComponents<T>().Where(predicate).Where(part => part.GetType().IsDefined(typeof(SolutionProjectModelExtensionAttribute), false));
  }
}
