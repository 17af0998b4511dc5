// Stand-in for the platform's request of a build: its target and projects, its state and progress while it runs, and
// the log of its build events, each given to who follows them; it ends when it finishes or the builder ends.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public class SolutionBuilderRequest : IBuildSessionLoader, ISolutionBuilderRequest
  {
    private readonly LifetimeDefinition myDefinition;
    private readonly List<BuildEvent> myEvents = new List<BuildEvent>();
    private readonly List<IProject> myProjectsById = new List<IProject>();

    public SolutionBuilderRequest(Lifetime lifetime, ISolution solution, IBuildSessionTarget target, IProject[] projects,
      ISolutionBuilderRunner runner, SolutionBuilderRequestSilentMode silentMode = SolutionBuilderRequestSilentMode.NoSilent)
    {
      myDefinition = Lifetime.Define(lifetime);
      BuildSessionTarget = target;
      Runner = runner;
      SilentMode = silentMode;
      AllProjectsInSolution = solution.GetAllProjects().ToList();
      State = new Property<BuildRunState>(Lifetime, "SolutionBuilderRequest.State");
      Progress = new Property<double>(Lifetime, "SolutionBuilderRequest.Progress");
      HasErrors = new Property<bool>(Lifetime, "SolutionBuilderRequest.HasErrors");
      HasCancelled = new Property<bool>(Lifetime, "SolutionBuilderRequest.HasCancelled");
      Suceeded = new Property<bool>(Lifetime, "SolutionBuilderRequest.Suceeded");
      Skipped = new Property<bool>(Lifetime, "SolutionBuilderRequest.Skipped");
      Projects = new ListEvents<SolutionBuilderRequestProject>(Lifetime, "SolutionBuilderRequest.Projects");
      BuildAllProjects = projects == null;
      foreach (var project in projects ?? AllProjectsInSolution.ToArray())
        Projects.Add(new SessionProjectBuildRequest(Lifetime, project));
    }

    /// <summary>Whether the request builds the whole solution (no projects were named).</summary>
    public bool BuildAllProjects { get; }

    /// <summary>The projects that the request builds.</summary>
    public IEnumerable<SolutionBuilderRequestProject> RequestedProjects => Projects;

    /// <summary>The request's entry of the project, added when it has none.</summary>
    public SessionProjectBuildRequest GetOrCreateProject(IProject project)
    {
      if (GetProject(project) is SessionProjectBuildRequest existing)
        return existing;
      var added = new SessionProjectBuildRequest(Lifetime, project);
      Projects.Add(added);
      return added;
    }

    /// <summary>Lives while the request runs.</summary>
    public Lifetime Lifetime => myDefinition.Lifetime;

    public IBuildSessionTarget BuildSessionTarget { get; }

    /// <summary>The runner that builds the request; null for the IDE's own builder.</summary>
    public ISolutionBuilderRunner Runner { get; }

    public SolutionBuilderRequestSilentMode SilentMode { get; }

    public IList<IProject> AllProjectsInSolution { get; }

    /// <summary>The projects that the request builds.</summary>
    public ListEvents<SolutionBuilderRequestProject> Projects { get; }

    public IProperty<BuildRunState> State { get; }

    /// <summary>From 0 to 1.</summary>
    public IProperty<double> Progress { get; }

    public IProperty<bool> HasErrors { get; }

    public IProperty<bool> HasCancelled { get; }

    public IProperty<bool> Suceeded { get; }

    /// <summary>True when the build could not start.</summary>
    public IProperty<bool> Skipped { get; }

    /// <summary>Each build event reported, as it is logged.</summary>
    public Signal<BuildEventReference> AllEventSignal { get; } = new Signal<BuildEventReference>();

    /// <summary>Reads the events of the request's log.</summary>
    public IBuildSessionLoader SessionLoader => this;

    public SolutionBuilderRequestProject GetProject(IProject project) => Projects.FirstOrDefault(p => p.Project == project);

    /// <summary>The project of an event's project id; null when the id names none.</summary>
    public IProject IdToProject(int projectId) =>
      projectId >= 0 && projectId < myProjectsById.Count ? myProjectsById[projectId] : null;

    /// <summary>Logs an event of the project (null: of no project) and tells who follows the events.</summary>
    public BuildEventReference AddEvent(BuildEvent buildEvent, IProject project)
    {
      int projectId = -1;
      if (project != null)
      {
        projectId = myProjectsById.IndexOf(project);
        if (projectId < 0)
        {
          projectId = myProjectsById.Count;
          myProjectsById.Add(project);
        }
      }
      buildEvent.ProjectId = projectId;
      myEvents.Add(buildEvent);
      if (buildEvent.Kind == BuildEventKind.Error)
        HasErrors.Value = true;
      if (project != null)
        GetProject(project)?.BuildEvents.Add(buildEvent);
      var reference = new BuildEventReference(myEvents.Count - 1, projectId, buildEvent.Kind);
      AllEventSignal.Fire(reference);
      if (project != null && buildEvent.Kind == BuildEventKind.Error)
        GetProject(project)?.BuildErrorSignal.Fire(new SolutionBuilderEvent(this, reference, buildEvent));
      return reference;
    }

    BuildEvent IBuildSessionLoader.LoadEvent(long offset) => myEvents[(int) offset];

    /// <summary>Ends the request: finished, or failed.</summary>
    public void Finish(bool succeeded)
    {
      Suceeded.Value = succeeded;
      Progress.Value = 1;
      State.Value = succeeded ? BuildRunState.Finished : BuildRunState.Failed;
    }

    /// <summary>Calls the action with the request once it has finished, unless the lifetime ends first.</summary>
    public void ContinueWith(Lifetime lifetime, Action<SolutionBuilderRequest> action)
    {
      var called = false;
      void OnState(BuildRunState state)
      {
        if (called || !state.HasFlag(BuildRunState.Finished) || !lifetime.IsAlive)
          return;
        called = true;
        action(this);
      }
      State.Change.Advise(lifetime, OnState);
      OnState(State.Value);
    }
  }
}
