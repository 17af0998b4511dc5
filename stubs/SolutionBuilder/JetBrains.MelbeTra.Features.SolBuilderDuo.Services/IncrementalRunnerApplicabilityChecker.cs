// Stand-in for the incremental builder's check of whether its runner can build the solution.
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class IncrementalRunnerApplicabilityChecker
  {
    public IncrementalRunnerApplicabilityChecker(Lifetime lifetime)
    {
      ApplicabilityState = new Property<IncrementalRunnerApplicability>(lifetime,
        "IncrementalRunnerApplicabilityChecker.ApplicabilityState", new IncrementalRunnerApplicability(true));
    }

    public IProperty<IncrementalRunnerApplicability> ApplicabilityState { get; }
  }
}
