// Stand-in for the platform's container of project model extensions: it creates the parts marked
// [ProjectModelExtension], their parameters taken from the shell's components, when they are first asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel
{
  [ShellComponent]
  public class ProjectModelExtensionsContainer
  {
    private readonly Lazy<ComponentContainer> myContainer;

    public ProjectModelExtensionsContainer(Lifetime lifetime, ShellPartCatalogSet catalogSet, IComponentContainer shellContainer)
    {
      myContainer = new Lazy<ComponentContainer>(() => new ComponentContainer(lifetime, "ProjectModelExtensions")
        .RegisterCatalog<ProjectModelExtensionAttribute>(catalogSet).ChainTo(shellContainer).Compose());
    }

    /// <summary>The extensions of the type that the predicate takes.</summary>
    public IEnumerable<T> GetParts<T>(Func<T, bool> predicate) => myContainer.Value.GetComponents<T>().Where(predicate);
  }
}
