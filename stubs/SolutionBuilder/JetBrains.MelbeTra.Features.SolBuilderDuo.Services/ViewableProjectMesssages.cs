// Stand-in for the incremental builder's logs of the projects' builds: a project's log is the events that the running
// request logged for it, an error or a warning as such and the others as information, each new one told while the
// subscription lasts.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ViewableProjectMesssages : IViewableProjectMesssages
  {
    private readonly ISolutionBuilder mySolutionBuilder;

    public ViewableProjectMesssages(ISolutionBuilder solutionBuilder)
    {
      mySolutionBuilder = solutionBuilder;
    }

    public void SubscribeToMessages(Lifetime lifetime, IProject project, Action<IEnumerable<ProjectBuildLogMessage>> onMessages,
      Action<ProjectBuildLogMessage> onMessage)
    {
      var requestProject = mySolutionBuilder.RunningRequest.Value?.GetProject(project);
      if (requestProject == null)
        return;
      onMessages(requestProject.BuildEvents.Select(ToMessage).ToList());
      requestProject.BuildEvents.AddRemove.Advise(lifetime, args =>
      {
        if (args.IsAdding)
          onMessage(ToMessage(args.Value));
      });
    }

    private static ProjectBuildLogMessage ToMessage(BuildEvent buildEvent) => new ProjectBuildLogMessage(
      buildEvent.Kind == BuildEventKind.Error ? ProjectBuildLogMessageKind.Error :
      buildEvent.Kind == BuildEventKind.Warning ? ProjectBuildLogMessageKind.Warning : ProjectBuildLogMessageKind.Info,
      buildEvent.Message);
  }
}
