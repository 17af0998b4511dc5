// Stand-in for the platform's keeper of the last build's data: it follows the builder's requests and keeps the last one
// and the events it logged.
using System.Collections.Generic;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class SolutionBuilderDataKeeper : ISolutionBuilderDataKeeper
  {
    public SolutionBuilderDataKeeper(Lifetime lifetime, ISolutionBuilder solutionBuilder)
    {
      solutionBuilder.RunningRequest.Change.Advise(lifetime, request =>
      {
        if (request == null)
          return;
        LastRequest = request;
        var events = new List<BuildEventReference>();
        LastRequestEvents = events;
        request.AllEventSignal.Advise(request.Lifetime, events.Add);
      });
    }

    public SolutionBuilderRequest LastRequest { get; private set; }

    public IList<BuildEventReference> LastRequestEvents { get; private set; } = new List<BuildEventReference>();
  }
}
