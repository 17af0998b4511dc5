/*
 * Registers a shell-level factory whose Create override opens the resource rename refactoring on a
 * RenameResourceFirstPage built from the workflow arguments and solution.
 */
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.I18n.Services.Refactoring.Rename;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.Refactoring.Rename
{
  [ShellComponent]
  public class RenameResourcePageFactoryInteractive : RenameResourcePageFactoryStub
  {
    public override IRefactoringPage Create(RenameResourceDrivenWorkflow.Arguments args, ISolution solution)
    {
      return new RenameResourceFirstPage(args, solution);
    }
  }
}
