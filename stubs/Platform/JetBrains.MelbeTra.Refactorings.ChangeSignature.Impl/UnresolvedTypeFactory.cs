// Stand-in for the change signature engine's factory of the types a new signature names that do not resolve (the engine
// is not rebuilt): the solution and the unresolved types, whose resolution its view (the IDE's view registry shows it)
// lets the user choose.
using System.Collections.Generic;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.ChangeSignature.Impl
{
  public class UnresolvedTypeFactory : IAutomation
  {
    public UnresolvedTypeFactory(ISolution solution, IEnumerable<UnresolvedDeclaredType> unresolvedTypes)
    {
      Solution = solution;
      UnresolvedTypes = new List<UnresolvedDeclaredType>(unresolvedTypes);
    }

    public ISolution Solution { get; }

    public IList<UnresolvedDeclaredType> UnresolvedTypes { get; }
  }
}
