// Stand-in for the refactoring engine's workflow that its pages drive (the engine is not rebuilt): its solution and the
// lifetime of the executer that runs it.
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public abstract class DrivenRefactoringWorkflow
  {
    protected DrivenRefactoringWorkflow(ISolution solution, Lifetime workflowExecuterLifetime)
    {
      Solution = solution;
      WorkflowExecuterLifetime = workflowExecuterLifetime;
    }

    public ISolution Solution { get; }

    public Lifetime WorkflowExecuterLifetime { get; }
  }
}
