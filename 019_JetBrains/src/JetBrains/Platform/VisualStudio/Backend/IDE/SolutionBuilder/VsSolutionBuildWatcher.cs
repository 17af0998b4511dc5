/*
 * Mirrors Visual Studio build events into the solution builder's request model. Each handler
 * queues its work on the shell locks under the component lifetime, so the work runs later and is
 * dropped once the lifetime ends. Build begin creates an external request run by
 * VsSolutionBuilderRunner and marks it Running. Project begin and done events resolve the session
 * project and set its state and result. Build done finishes every project and derives the
 * request's overall success. All handlers read the solution builder's RunningRequest as their
 * shared state.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder
{
  [SolutionComponent (InstantiationEx.LegacyDefault)]
  public class VsSolutionBuildWatcher
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly ISolutionBuilder mySolutionBuilder;
    [NotNull] private readonly BuildRequestFactory myRequestFactory;
    [NotNull] private readonly VsSolutionBuilderRunner myVSSolutionBuilderRunner;
    [NotNull] private readonly IShellLocks myThreading;
    [NotNull] private readonly IVsSolutionBuilderInterop myBuilderInterop;

    public VsSolutionBuildWatcher([NotNull] Lifetime lifetime, [NotNull] ILogger logger, [NotNull] ISolution solution,
      [NotNull] ISolutionBuilder solutionBuilder, [NotNull] BuildRequestFactory requestFactory,
      [NotNull] VsSolutionBuilderRunner vsSolutionBuilderRunner, [NotNull] IShellLocks threading,
      [NotNull] VsSolutionBuildEvents buildEvents,
      [NotNull] IVsSolutionBuilderInterop builderInterop)
    {
      mySolution = solution;
      myThreading = threading;
      myBuilderInterop = builderInterop;
      mySolutionBuilder = solutionBuilder;
      myLifetime = lifetime;
      myRequestFactory = requestFactory;
      myLogger = logger;
      myVSSolutionBuilderRunner = vsSolutionBuilderRunner;
      buildEvents.OnBuildBegin.Advise(lifetime, OnBuildBegin);
      buildEvents.OnBuildDone.Advise(lifetime, OnBuildDone);
      buildEvents.OnBuildProjConfigBegin.Advise(lifetime, OnBuildProjConfigBegin);
      // The project-done event arrives as a pair of the VS project string and its success flag.
      buildEvents.OnBuildProjConfigDone.Advise(lifetime, p => OnBuildProjConfigDone(p.Item1, p.Item2));
    }

    private void OnBuildBegin(IBuildSessionTarget buildAction)
    {
      myThreading.Queue(myLifetime, "OnBuildBegin", () =>
      {
        myThreading.ExecuteWithReadLock(() =>
        {
          var currectRequest = mySolutionBuilder.RunningRequest.Value;
          // A request whose state lacks the FinishedSuccessfully flag is still in progress and is
          // left alone. A new request is set up only when there is none or the previous one has
          // finished.
          if (currectRequest != null && !currectRequest.State.Value.HasFlag(BuildRunState.FinishedSuccessfully))
          {
            myLogger.Verbose("Receive BeginBuild when runner not VsSolutionBuilderRunner");
            return;
          }

          mySolutionBuilder.SetupBuildRequestCreatedExternal(CreateBuildRequest(buildAction));
          mySolutionBuilder.RunningRequest.Value.State.SetValue(BuildRunState.Running);
        });
      });
    }

    private void OnBuildDone()
    {
      myThreading.Queue(myLifetime, "OnBuildDone", () =>
      {
        // Unlike the other handlers, this one runs without taking a read lock.
        var currectRequest = mySolutionBuilder.RunningRequest.Value;
        if (currectRequest == null)
        {
          myLogger.Verbose("Current request is null");
          return;
        }

        if (!(currectRequest.Runner is VsSolutionBuilderRunner))
        {
          myLogger.Verbose("Receive BeginBuild when runner not VsSolutionBuilderRunner");
          return;
        }

        // Only a request still Running is finished here; a request in any other state is logged
        // and left unchanged.
        if (currectRequest.State.Value == BuildRunState.Running)
        {
          // Every project is marked finished, even one that never got a done event, and its
          // Suceeded value stays as the project events set it.
          foreach (var project in currectRequest.Projects)
            project.State.Value = BuildRunState.FinishedSuccessfully;


          // All over an empty project list is true, so a request with no projects counts as
          // succeeded. For example, projects with Suceeded true and false give false.
          var isAllProjectSucceeded = currectRequest.Projects.All(req => req.Suceeded.Value);
          currectRequest.Suceeded.SetValue(isAllProjectSucceeded);
          currectRequest.State.SetValue(BuildRunState.FinishedSuccessfully);

          return;
        }

        myLogger.Verbose("Receive build done request when currentRequest in state: {0}", currectRequest.State);
      });
    }

    private void OnBuildProjConfigBegin(string sVsProject)
    {

      myThreading.Queue(myLifetime, "OnBuildProjConfigBegin", () =>
      {
        myThreading.ExecuteWithReadLock(() =>
        {
          // A project that cannot be resolved, or a missing running request, is skipped without
          // logging.
          var projectRequest = TryGetBuildSessionProject(sVsProject);
          if (projectRequest == null)
            return;

          projectRequest.State.Value = BuildRunState.Running;
        });
      });
    }

    private void OnBuildProjConfigDone(string sVsProject, bool success)
    {
      myThreading.Queue(myLifetime, "OnBuildProjConfigDone", () =>
      {
        myThreading.ExecuteWithReadLock(() =>
        {
          var currentRequest = mySolutionBuilder.RunningRequest.Value;
          // Events arriving with no request, or after the request has finished, are dropped.
          if (currentRequest == null ||
              currentRequest.State.Value.HasFlag(BuildRunState.FinishedSuccessfully))
            return;

          // The request's error flag is set even if the project cannot be resolved below, and it
          // stays set for later projects.
          if (!success)
            currentRequest.HasErrors.Value = true;

          var buildSessionProject = TryGetBuildSessionProject(sVsProject);
          if (buildSessionProject == null)
            return;

          // Once any project has failed, each later done event, successful ones included,
          // activates the error list without forcing it.
          if (currentRequest.HasErrors.Value)
            myBuilderInterop.ActivateErrorList(force: false);

          if (!success)
            buildSessionProject.HasErrors.Value = true;
          
          buildSessionProject.Suceeded.Value = success;
          buildSessionProject.State.Value = BuildRunState.FinishedSuccessfully;
        });
      });
    }

    [NotNull]
    private SolutionBuilderRequest CreateBuildRequest([NotNull] IBuildSessionTarget target)
    {
      // The request has no explicit project list and no advanced settings, and it uses the default
      // silent mode.
      return myRequestFactory.CreateBuildRequest(target, myVSSolutionBuilderRunner,
        projects: null,
        silentMode: SolutionBuilderRequestSilentMode.UseDefaultValue, advancedSettings: null);
    }

    /// <summary>
    /// Resolves the VS project string first as a project name, then as a path. If the string parses
    /// to a non-empty virtual path, that path is tried, then the solution directory combined with
    /// the string. Returns the running request's session project for the result, created if needed,
    /// or null when no project or no running request exists.
    /// </summary>
    [CanBeNull]
    private SessionProjectBuildRequest TryGetBuildSessionProject([NotNull] string sVsProject)
    {
      if (sVsProject == null) throw new ArgumentNullException(nameof(sVsProject));
      var project = mySolution.GetProjectByName(sVsProject);
      if (project == null)
      {
        var baseDirectory = sVsProject.ParseVirtualPathSafe(InteractionContext.Local);
        if (!baseDirectory.IsEmpty)
        {
          project = baseDirectory.TryGetProjectByFullPath(mySolution);
          if (project == null)
            project = mySolution.SolutionDirectory.Combine(sVsProject).TryGetProjectByFullPath(mySolution);
        }
      }
      if (project == null)
      {
        return null;
      }

      var currentRequest = mySolutionBuilder.RunningRequest.Value;
      return currentRequest?.GetOrCreateProject(project);
    }
  }
}
