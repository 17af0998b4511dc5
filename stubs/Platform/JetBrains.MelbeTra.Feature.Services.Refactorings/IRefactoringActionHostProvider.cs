// Stand-in for the refactoring engine's provider of the host that a refactoring's workflow runs in (the engine is not
// rebuilt): it runs the workflow of the context.
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IRefactoringActionHostProvider
  {
    void ExecuteRefactoring(IDataContext context, IRefactoringWorkflow workflow);
  }
}
