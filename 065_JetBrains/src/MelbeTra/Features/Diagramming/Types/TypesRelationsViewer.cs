/*
 * Registered as a solution component. ShowTypesDependencies is virtual, and in this class it
 * returns null for every input, which leaves producing a descriptor to overrides.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Diagramming;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  [SolutionComponent]
  public class TypesRelationsViewer : ITypeRelationsViewer
  {
    public virtual IDiagramDescriptor ShowTypesDependencies(ICollection<ITypeElement> typeElements, TypeDependenciesOptions ions)
    {
      return null;
    }
  }
}
