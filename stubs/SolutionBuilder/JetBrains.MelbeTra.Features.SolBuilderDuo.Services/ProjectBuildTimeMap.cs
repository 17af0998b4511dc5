// Stand-in for the incremental builder's map of how long each project's last build took: the time from when a project
// of the running request starts building until its build ends, followed from the solution's opening.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent]
  public class ProjectBuildTimeMap : IProjectBuildTimeMap
  {
    private readonly Dictionary<IProject, TimeSpan> myTimes = new Dictionary<IProject, TimeSpan>();

    public ProjectBuildTimeMap(Lifetime lifetime, ISolutionBuilder solutionBuilder)
    {
      solutionBuilder.RunningRequest.Change.Advise(lifetime, request =>
      {
        if (request == null)
          return;
        foreach (var requestProject in request.Projects)
        {
          var stopwatch = new Stopwatch();
          requestProject.State.Change.Advise(request.Lifetime, state =>
          {
            if (state == BuildRunState.Running)
              stopwatch.Restart();
            else if (state.HasFlag(BuildRunState.Finished) && stopwatch.IsRunning)
              lock (myTimes)
                myTimes[requestProject.Project] = stopwatch.Elapsed;
          });
        }
      });
    }

    public TimeSpan GetProjectBuildTime(IProject project)
    {
      lock (myTimes)
        return myTimes.TryGetValue(project, out var time) ? time : TimeSpan.Zero;
    }
  }
}
