/*
 * Keeps one build-request view model in step with the solution builder; the model is created once
 * and exposed through Request, then fed from several sources. When the builder's running request
 * changes, a handler queued under a read lock binds progress, error flag, state, target and silent
 * mode to that request, and recolors the background on state or theme changes. Each files-changed
 * signal rebuilds the solution text and the tooltip listing dirty projects. SyncProjectCollections
 * reconciles the per-project child view models against a graph state, and ties each child's
 * tooltip, color and running flag to its building and changing states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs;
using JetBrains.Util;

  namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  public partial class RequestViewModelForIncrementalRunnerHolder : IRequestViewModelWithApplicableRunnerHolder, ISolutionBuilderRequestViewModelHolder
  {
    private readonly ILogger myLogger;
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;
    private readonly ISolutionBuilder mySolutioBuilder;
    private readonly SolutionBuilderControllerPrototype mySolutionBuilderControllerPrototype;
    private readonly ProjectsPersistentKeeper myProjectsPersistentKeeper;
    private readonly ProjectChangeTracker myProjectChangeTracker;
    private readonly ProjectStateColorHolder myProjectStateColorHolder;
    /// <summary>
    /// The single view model reused for every request; per-request subscriptions are scoped to the
    /// request lifetime, while the model itself lives for the component lifetime.
    /// </summary>
    private readonly SolutionBuilderRequestViewModel myRequestViewModel;

    public RequestViewModelForIncrementalRunnerHolder([NotNull] Lifetime lifetime, [NotNull] ILogger logger,
      [NotNull]ISolution solution, [NotNull] ISolutionBuilder solutioBuilder, [NotNull] IShellLocks locks, [NotNull] SolutionBuilderControllerPrototype solutionBuilderControllerPrototype,
      [NotNull] ProjectsPersistentKeeper projectsPersistentKeeper, [NotNull] ProjectChangeTracker projectChangeTracker,
      [NotNull] ProjectStateColorHolder projectStateColorHolder)
    {
      myLogger = logger;
      myLifetime = lifetime;
      mySolution = solution;
      mySolutioBuilder = solutioBuilder;

      mySolutionBuilderControllerPrototype = solutionBuilderControllerPrototype;
      myProjectsPersistentKeeper = projectsPersistentKeeper;
      myProjectChangeTracker = projectChangeTracker;
      myProjectStateColorHolder = projectStateColorHolder;
      myRequestViewModel = new SolutionBuilderRequestViewModel(lifetime);
      // The property holds the same instance for the whole lifetime, so consumers bind once and
      // see later requests through its inner properties.
      Request = new Property<ISolutionBuilderRequestViewModel>(lifetime, "RequestViewModelForIncrementalRunnerHolder::Request") {Value = myRequestViewModel};

      solutionBuilderControllerPrototype.GraphState.Change.Advise_HasNew(lifetime, HandleNewGraphState);
      projectChangeTracker.FilesChangedSignal.Advise(lifetime, HandleFilesChangedSignal);
      // Called once here so the text and tooltip are filled before the first files-changed signal
      // arrives.
      HandleFilesChangedSignal();

      // The handler is queued rather than run in the callback, and HandleNewRequest reads
      // RunningRequest.Value when it runs, so it picks up the request current at that moment.
      mySolutioBuilder.RunningRequest.Change.Advise_NoAcknowledgement(lifetime, () => locks.QueueReadLock(lifetime, "HandleNewRequest", HandleNewRequest));
    }

    private void HandleNewRequest()
    {
      var req = mySolutioBuilder.RunningRequest.Value;
      // With no running request, or one whose lifetime has already ended, the view model keeps the
      // values it had.
      if (req == null) return;
      var reqLifetime = req.Lifetime;
      if(reqLifetime.IsTerminated) return;

      // Every subscription below uses the request lifetime, so it stops when that request ends and
      // a later request can bind its own.
      req.Progress.FlowInto(reqLifetime, myRequestViewModel.Progress);
      req.State.Change.Advise(reqLifetime, () => HandleSolutionStateChanged(req));
      myProjectStateColorHolder.ThemeChanged.Advise(reqLifetime, () => HandleSolutionStateChanged(req));

      req.HasErrors.FlowChangesInto(reqLifetime, myRequestViewModel.HasErrors);
      // rds has a bug, it does not propagate the default value. so we do it manually
      myRequestViewModel.HasErrors.Value = req.HasErrors.Value;

      req.State.FlowChangesInto(reqLifetime, myRequestViewModel.State);
      // rds has a bug, it does not propagate the default value. so we do it manually
      myRequestViewModel.State.Value = req.State.Value;

      // Target and silent mode are plain copies, set once per request and not tracked afterwards.
      myRequestViewModel.Target.Value = req.BuildSessionTarget;
      myRequestViewModel.SilentMode.Value = req.SilentMode;
    }

    private void HandleSolutionStateChanged([NotNull] SolutionBuilderRequest req)
    {
      // Skips late callbacks so that an ended request cannot overwrite the colors.
      if(req.Lifetime.IsTerminated) return;
      myLogger.Trace("Solution state changed to {0}", req.State.Value);
      // Running sets the Black color and IsRunning true; NotRunning leaves everything unchanged; a
      // value outside the enum throws.
      switch (req.State.Value)
      {
        case BuildRunState.Running:
          myRequestViewModel.BackgroundColor.Value = myProjectStateColorHolder.Black.Value;
          myRequestViewModel.IsRunning.Value = true;
          break;
        case BuildRunState.Finished:
        case BuildRunState.Failed:
          // Finished and Failed share one branch and the color follows Suceeded, not the state:
          // Finished with Suceeded false still shows the Failed color.
          var solutionStateColor = req.Suceeded.Value
            ? myProjectStateColorHolder.Green
            : myProjectStateColorHolder.Failed;
          myRequestViewModel.BackgroundColor.Value = solutionStateColor.Value;
          myRequestViewModel.IsRunning.Value = false;
          break;

        case BuildRunState.NotRunning:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void HandleFilesChangedSignal()
    {
      if (mySolution == null) return;

      // Reads the dirty state with the DontReset mode and an empty project set, only to build the
      // display text.
      var dirtyState = myProjectChangeTracker.GetDirtyState(SolutionDirtyStateResetMode.DontReset, EmptySet<IProject>.Instance);
      
      var resultStringBuilder = new StringBuilder();
      var solutionName = mySolution.Name;
      resultStringBuilder.AppendLine($"Solution: {solutionName}");

      var projectNames = new List<string>();
      // When the solution itself changed, its name becomes the first entry. For example, solution
      // "S" changed plus project "A" both changed and dirty gives "Dirty projects: S, A".
      if (dirtyState.SolutionChanged)
      {
        projectNames.Add(solutionName);
      }

      // Union drops projects found in both sets, so each name appears once, with changed projects
      // listed first.
      foreach (var project in dirtyState.ChangedProjects.Union(dirtyState.DirtyProjects))
      {
        projectNames.Add(project.Name);
      }
      // With nothing dirty, the tooltip ends with an empty "Dirty projects: " list.
      resultStringBuilder.Append($"Dirty projects: {string.Join(", ", projectNames)}");
      myRequestViewModel.ToolTip.Value = resultStringBuilder.ToString();
      myRequestViewModel.Text.Value = solutionName;
    }

    /// <summary>
    /// Reconciles reqVm.Projects with the current project list in two passes: it removes stale
    /// entries, then adds entries for projects that have none, leaving matching ones untouched. An
    /// entry is identified by its project reference together with its display text.
    /// </summary>
    private void SyncProjectCollections([NotNull] Lifetime lifetime, [NotNull] SolutionBuilderRequestViewModel reqVm, 
      [CanBeNull] SolutionBuilderRequest req, [CanBeNull] ProjectsGraphState graphState)
    {
      // Without a graph state, there are no project states to show, so the list is emptied.
      if (graphState == null)
      {
        reqVm.Projects.Clear();
        return;
      }

      // With a request, only its projects that pass IsProjectForBuilding are used; without one,
      // the persisted current projects are used instead.
      var projects = req?.AllProjectsInSolution.Where(x => x.IsProjectForBuilding()).ToList() ??
        myProjectsPersistentKeeper.GetCurrentProjects().ToList();

      // removal of stale projects
      var projectViewModelsToRemove = new List<IProjectBuildRequestViewModel>();
      foreach (var pr in reqVm.Projects)
      {
        // Both the reference and the name must match, so a renamed project's old entry counts as
        // stale and is replaced by a new one.
        var any = projects.Any(x => x == pr.Project && x.Name == pr.Text.Value);
        if (!any)
        {
          projectViewModelsToRemove.Add(pr);
        }
      }

      // Removal is batched and skipped when empty, so the collection changes at most once per
      // pass.
      if (projectViewModelsToRemove.Any())
        reqVm.Projects.RemoveRange(projectViewModelsToRemove);

      // add new projects
      var newItems = new List<IProjectBuildRequestViewModel>();
      foreach (var project in projects)
      {
        if (!reqVm.Projects.Any(p => p.Project == project && p.Text.Value == project.Name))
        {
          // GetState may return null; that project then gets only a name tooltip, with no color or
          // running-state updates.
          var stateVm = graphState.GetState(project);

          var projecktVm = new ProjectBuildRequestViewModel(lifetime, project);
          var projectName = project.Name;
          if (stateVm != null)
          {
            // Rebuilds the tooltip, color and running flag from the current values of both states,
            // so it gives the same result whichever signal fires.
            Action handleStateChanged = () =>
            {
              // Guards against callbacks that arrive after the lifetime passed to this method has
              // ended.
              if(lifetime.IsTerminated)return;
              myLogger.Trace("Change state of project {0}", projectName);
              var resultStringBuilder = new StringBuilder();
              resultStringBuilder.AppendLine($"Project: {projectName}");
              var buildState = stateVm.BuildingState.Value;
              resultStringBuilder.AppendLine($"Build state: {Convert(buildState)}");
              var changingState = stateVm.ChangingState.Value;
              resultStringBuilder.Append($"Changing state: {Convert(changingState)}");

              projecktVm.ToolTip.Value = resultStringBuilder.ToString();
              var color = GetColor(buildState, changingState, myProjectStateColorHolder);
              projecktVm.BackgroundColor.Value = color.Value;
              projecktVm.IsRunning.Value = buildState == ProjectBuildingState.Running;
            };

            // The same handler serves building-state, changing-state and theme changes, and all
            // three subscriptions are tied to the lifetime argument.
            stateVm.BuildingState.Change.Advise(lifetime, handleStateChanged);
            stateVm.ChangingState.Change.Advise(lifetime, handleStateChanged);
            myProjectStateColorHolder.ThemeChanged.Advise(lifetime, handleStateChanged);
          }
          else
          {
            projecktVm.ToolTip.Value = $"Project: {projectName}" ;
          }

          projecktVm.Text.Value = projectName;
          newItems.Add(projecktVm);
        }
      }
      // Additions are batched the same way, and only when new entries exist.
      if (newItems.Any())
        reqVm.Projects.AddRange(newItems);
    }

    /// <summary>
    /// Maps each changing state to a tooltip sentence; any value not listed throws
    /// NotImplementedException.
    /// </summary>
    [NotNull]
    private static string Convert(ProjectChangingState value)
    {
      switch (value)
      {
        case ProjectChangingState.Unknown:
          return "Project state unknown"; 
        case ProjectChangingState.Unchanged_Excluded:
          return "This project will not be rebuilt because it has not changed and is excluded from the current build session"; 
        case ProjectChangingState.Changed_Marked:
          return "This project will be rebuilt because it has changed";
        case ProjectChangingState.PossiblyChanged_ByReferencingWithChanges:
          return "This project might need to be rebuilt: although it has not changed itself, there are changes in one or more projects that it references";
        case ProjectChangingState.Unchanged_ByReferencingWithoutPublicChanges:
          return "This project will not be rebuilt because projects that it references only have private changes";
        case ProjectChangingState.Changed_ByReferencingWithChanges:
          return "This project will be rebuilt because one or more projects that it references have public changes";
        case ProjectChangingState.UnknownBuildSelectedDisabled:
          return "This project is set to \"Never Build\" in options";
        case ProjectChangingState.UnknownBuildSelected:
          return "This project is set to \"Always Build\" in options";
        case ProjectChangingState.Unchanged_ByReferencingWithChanges:
          return "This project will not be rebuilt because only its indirectly referenced projects have changes";
        case ProjectChangingState.Unchanged_ExcludedByConfigurationManager:
          return "This project will not be rebuilt because Visual Studio Configuration Manager does not allow building it";
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// Maps each building state to a tooltip sentence; any value not listed throws
    /// NotImplementedException.
    /// </summary>
    [NotNull]
    private static string Convert(ProjectBuildingState value)
    {
      switch (value)
      {
        case ProjectBuildingState.NotBuilding:
          return "Project is not currently being built";
        case ProjectBuildingState.WaitingForReferences:
          return "Currently building one or more referenced projects";
        case ProjectBuildingState.Skipped:
          return "Project build skipped";
        case ProjectBuildingState.Running:
          return "Project build in progress";
        case ProjectBuildingState.Succeeded_BuildOK:
          return "Project has been successfully built without warnings";
        case ProjectBuildingState.Succeeded_BuildWithWarnings:
          return "Project has been successfully built with warnings";
        case ProjectBuildingState.Failed:
          return "Project build failed";
        case ProjectBuildingState.Cleaned:
          return "Project has been cleaned";
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// A finished building state picks the color first; otherwise the changing state decides. For
    /// example, Skipped with UnknownBuildSelectedDisabled gives SkippedDisabled, Skipped with
    /// Changed_Marked gives Skipped, and an unfinished state with Changed_ByReferencingWithChanges
    /// gives GrayToBuild.
    /// </summary>
    [NotNull]
    private static IProperty<Color> GetColor(ProjectBuildingState bs, ProjectChangingState cs, 
      [NotNull] ProjectStateColorHolder colors)
    {
      if (bs.IsFinishedState())
      {
        switch (bs)
        {
          case ProjectBuildingState.Skipped:
            switch (cs)
            {
              case ProjectChangingState.UnknownBuildSelectedDisabled:
              case ProjectChangingState.Unchanged_ExcludedByConfigurationManager:
                return colors.SkippedDisabled;

              default:
                return colors.Skipped;
            }
          case ProjectBuildingState.Succeeded_BuildOK:
            return colors.Green;
          case ProjectBuildingState.Succeeded_BuildWithWarnings:
            return colors.Warnings;
          case ProjectBuildingState.Failed:
            return colors.Failed;
          case ProjectBuildingState.Running:
          case ProjectBuildingState.WaitingForReferences:
          case ProjectBuildingState.NotBuilding:
            throw new ArgumentOutOfRangeException("state is not finished");
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      // Projects disabled in options or excluded by the Configuration Manager get SkippedDisabled
      // before the general switch, matching the finished Skipped case.
      if (cs == ProjectChangingState.UnknownBuildSelectedDisabled ||
        cs == ProjectChangingState.Unchanged_ExcludedByConfigurationManager)
      {
        return colors.SkippedDisabled;
      }

      switch (cs)
      {
        case ProjectChangingState.Unchanged_Excluded:
          return colors.White;
        case ProjectChangingState.Unknown:
        case ProjectChangingState.Changed_Marked:
        case ProjectChangingState.Unchanged_ByReferencingWithChanges:
        case ProjectChangingState.UnknownBuildSelected:
          return colors.Black;
        case ProjectChangingState.PossiblyChanged_ByReferencingWithChanges:
          return colors.Gray;
        case ProjectChangingState.Unchanged_ByReferencingWithoutPublicChanges:
          return colors.GrayToSkip;
        case ProjectChangingState.Changed_ByReferencingWithChanges:
          return colors.GrayToBuild;
      }
      // Changing states not listed above throw.
      throw new ArgumentOutOfRangeException();
    }

    #region IRequestViewModelWithApplicableRunnerHolder - public API

    /// <summary>
    /// Identifies IncrementalRunner as the runner type this holder's view model applies to.
    /// </summary>
    public Type ApplicableRunnerType => typeof(IncrementalRunner);
    public IProperty<ISolutionBuilderRequestViewModel> Request { get; }

    #endregion

  }
}
