// Stand-in for the refactoring engine's descriptor of a browser of the usages that a workflow found (the engine is not
// rebuilt): the usages of the workflow's solution.
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class CheckUsagesDescriptor : CheckUsagesDescriptorBase
  {
    public CheckUsagesDescriptor(DrivenRefactoringWorkflow workflow) : base(workflow.Solution)
    {
      workflow.WorkflowExecuterLifetime.OnTermination(LifetimeDefinition.Terminate);
    }
  }
}
