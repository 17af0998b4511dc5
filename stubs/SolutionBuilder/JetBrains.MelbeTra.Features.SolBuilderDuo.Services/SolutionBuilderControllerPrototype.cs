// Stand-in for the incremental builder's controller: the graph of the solution's projects with their states.
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class SolutionBuilderControllerPrototype
  {
    public SolutionBuilderControllerPrototype(Lifetime lifetime)
    {
      GraphState = new Property<ProjectsGraphState>(lifetime, "SolutionBuilderControllerPrototype.GraphState");
    }

    /// <summary>Null until the graph is built.</summary>
    public IProperty<ProjectsGraphState> GraphState { get; }
  }
}
