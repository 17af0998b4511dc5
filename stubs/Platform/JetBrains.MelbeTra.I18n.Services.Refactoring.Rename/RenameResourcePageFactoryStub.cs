// Stand-in for the resources engine's factory of the rename wizard's first page (an engine, not rebuilt): without an
// interactive UI there is no page, and the rename runs with the name it was given.
using JetBrains.Application;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.I18n.Services.Refactoring.Rename
{
  [ShellComponent]
  public class RenameResourcePageFactoryStub
  {
    public virtual IRefactoringPage Create(RenameResourceDrivenWorkflow.Arguments args, ISolution solution) => null;
  }
}
