// Stand-in for the incremental builder's dump of its state: the running request and the states of the projects in the
// graph.
using System.IO;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.Internal
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class SolutionBuilderDump
  {
    private readonly ISolutionBuilder mySolutionBuilder;
    private readonly SolutionBuilderControllerPrototype myController;

    public SolutionBuilderDump(ISolutionBuilder solutionBuilder, SolutionBuilderControllerPrototype controller)
    {
      mySolutionBuilder = solutionBuilder;
      myController = controller;
    }

    public void Dump(TextWriter writer)
    {
      var request = mySolutionBuilder.RunningRequest.Value;
      writer.WriteLine(request == null ? "No request" : $"Request {request.BuildSessionTarget}: {request.State.Value}");
      var graph = myController.GraphState.Value;
      if (graph == null)
        return;
      foreach (var state in graph.AllStates)
        writer.WriteLine($"{state.Project.Name}: {state.BuildingState.Value}, {state.ChangingState.Value}");
    }
  }
}
