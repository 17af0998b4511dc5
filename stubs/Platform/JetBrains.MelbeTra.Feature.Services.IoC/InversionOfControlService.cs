// Stand-in for the product's analysis of the solution's inversion-of-control containers (part of the language engine,
// not rebuilt): the registrations it found of a type. It reads no container's code here, so it finds none.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.IoC
{
  [SolutionComponent]
  public class InversionOfControlService
  {
    public IList<IComponentDescription> GetComponentInfos(ITypeElement typeElement) => new IComponentDescription[0];
  }
}
