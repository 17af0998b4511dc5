/*
 * Owns the solution build view model and keeps its per-project node values in step with the build
 * graph and with file changes. A graph-state change or a files-changed signal sets a flag under a
 * lock and fires one grouping event, which batches bursts within 250 ms. When that event runs, it
 * consumes both flags and, if needed, rebuilds the project map from the running request or from
 * all known projects, then recomputes dirty marks. The project map is shared with the icon manager
 * and the view model. Subscriptions to a running request are scoped by sequential lifetimes, so
 * taking up a new request ends the previous one.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class BuilderViewModelManager
  {
    private readonly ISolutionBuilder mySolutioBuilder;
    private readonly SolutionBuilderControllerPrototype mySolutionBuilderControllerPrototype;
    private readonly IShellLocks myLocks;
    private readonly ProjectsHolder myProjectsHolder;
    /// <summary>
    /// Guards the two change flags, which the signal handlers set and the grouped update reads and
    /// clears.
    /// </summary>
    private readonly object mySyncObject = new object();
    private ISimpleSignal onRefresh;
    private BuilderProjectIconsManager myBuilderProjectIconsManager;
    /// <summary>
    /// Holds the subscription lifetime of the followed build request; Next ends the previous one,
    /// so only one request's events and projects are followed at a time.
    /// </summary>
    private SequentialLifetimes mySubscribeLifetimes;

    private bool myGraphStateChanged;
    private bool myDirtyStateChanged;

    public BuilderViewModelManager(Lifetime lifetime,
      ISolutionBuilder solutioBuilder, SolutionBuilderControllerPrototype solutionBuilderControllerPrototype,
      IShellLocks locks, BuilderProgressManager builderProgressManager, ProjectStateColorHolder projectStateColorHolder,
      IProjectChangeTracker changeTracker, BuilderFolderIconsManager bilderFolderIconsManager,
      BuilderSmartProgressManager builderSmartProgressManager, ProjectsHolder projectsHolder,
      ISmartProgressClickHandler handler)
    {
      mySubscribeLifetimes = new SequentialLifetimes(lifetime);
      mySolutioBuilder = solutioBuilder;
      mySolutionBuilderControllerPrototype = solutionBuilderControllerPrototype;
      myLocks = locks;
      myProjectsHolder = projectsHolder;
      // Project-to-node map shared with the icon manager and the view model; within this
      // component, only FillStates adds or removes its keys.
      var viewableStates = new DictionaryEvents<IProject, ProjectBuildNodeValue>(lifetime, "BuilderViewModelManager::viewableStates");

      myBuilderProjectIconsManager = new BuilderProjectIconsManager(
        lifetime, viewableStates, locks,
        projectStateColorHolder, 
        new IBuilderProjectIconsSubscriber[]{builderSmartProgressManager, bilderFolderIconsManager}
      );

      onRefresh = new SimpleSignal(lifetime, "BuilderViewModelManager::onRefresh");
      
      ViewModel = new SolutionBuildViewModel(lifetime, viewableStates, builderProgressManager.Progress,
        builderSmartProgressManager.SmartProgress, onRefresh, bilderFolderIconsManager, locks);

      var updateGraph = locks.GroupingEvents[Rgc.Invariant].CreateEvent(lifetime, "Rescan", TimeSpan.FromMilliseconds(250),
        () =>
        {
          bool graphStateChanged;
          bool dirtyStateChanged;
          // Flags are copied and cleared in one locked step, so a change signalled while the work
          // below runs sets its flag again and fires another event instead of being lost.
          lock (mySyncObject)
          {
            graphStateChanged = myGraphStateChanged;
            dirtyStateChanged = myDirtyStateChanged;
            myGraphStateChanged = false;
            myDirtyStateChanged = false;
          }

          if (graphStateChanged)
          {
            // GetNewState returns null when this component's lifetime is over, there is no graph
            // state, the builder is not incremental or the holder has no project list; FillStates
            // then clears every node.
            var newStates = GetNewState(lifetime, ViewModel.SolutionEvents, ViewModel.SolutionEventsRemoved);
            FillStates(lifetime, newStates, viewableStates);
          }
          
          // When both flags were set, this runs after the rebuild, so nodes just added are covered
          // by the same dirty pass.
          if (dirtyStateChanged)
          {
            RefreshDirtyState(changeTracker, viewableStates, onRefresh);
          }
        });

      solutionBuilderControllerPrototype.GraphState.Change.Advise_NoAcknowledgement(lifetime, () =>
      {
        lock (mySyncObject)
        {
          myGraphStateChanged = true;
        }

        updateGraph.FireIncoming();
      });

      changeTracker.FilesChangedSignal.Advise(lifetime, () =>
      {
        lock (mySyncObject)
        {
          myDirtyStateChanged = true;
        }

        updateGraph.FireIncoming();
      });
    }

    [NotNull]
    public SolutionBuildViewModel ViewModel { get; }

    /// <summary>
    /// With a running request, states come from that request's projects and the request gets
    /// subscribed; otherwise every project the holder knows is used, with the last constructor flag
    /// true. For example, three known projects, one of them without graph state, give a map of two.
    /// </summary>
    private Dictionary<IProject, ProjectBuildViewModel> GetNewState(
      Lifetime lifetime, ICollection<BuildEventReference> solutionEvents, ISimpleSignal solutionEventsRemoved)
    {
      if (lifetime.IsTerminated) return null;
      var projectState = mySolutionBuilderControllerPrototype.GraphState.Value;
      if (projectState == null) return null;

      if (!mySolutioBuilder.IsIncremental) return null;

      var solutionBuilderRequest = mySolutioBuilder.RunningRequest.Value;

      if (solutionBuilderRequest != null)
        return GetNewStatesFromRequest(lifetime, solutionEvents, solutionEventsRemoved, solutionBuilderRequest, projectState);
      else
      {
        var newStates = new Dictionary<IProject, ProjectBuildViewModel>();
        var projects = myProjectsHolder.GetProjects();
        if (projects == null) return null;
        foreach (var iProject in projects)
        {
          var state = projectState.GetState(iProject);
          if (state != null)
            newStates[iProject] = new ProjectBuildViewModel(lifetime, iProject, state, myLocks, onRefresh, true);
        }
        return newStates;
      }
    }

    /// <summary>
    /// Builds a view model for each project of the request that has a graph state, then, if the
    /// request is still live, subscribes to its events and project list.
    /// </summary>
    private Dictionary<IProject, ProjectBuildViewModel> GetNewStatesFromRequest(
      Lifetime lifetime,
      ICollection<BuildEventReference> solutionEvents,
      ISimpleSignal solutionEventsRemoved,
      SolutionBuilderRequest req,
      ProjectsGraphState graphState)
    {
      var projects = req.AllProjectsInSolution;
      Dictionary<IProject, ProjectBuildViewModel> newStates = new Dictionary<IProject, ProjectBuildViewModel>();
      foreach (var iProject in projects)
      {
        var state = graphState.GetState(iProject);
        if (state != null)
          newStates[iProject] = new ProjectBuildViewModel(lifetime, iProject, state, myLocks, onRefresh, false);
      }
      Lifetime requestLifetime = req.Lifetime;
      // A finished request needs no subscription, and ending the current one stops following any
      // earlier request.
      if (requestLifetime.IsTerminated)
      {
        mySubscribeLifetimes.TerminateCurrent();
        return newStates;
      }
      var subscriptionLt = mySubscribeLifetimes.Next();
      requestLifetime.AddAction(() => mySubscribeLifetimes.TerminateCurrent());
      // Events of an earlier request are cleared and listeners told via the removed signal, so the
      // collection then holds only this request's events.
      solutionEvents.Clear();
      solutionEventsRemoved.Fire();
      
      req.AllEventSignal.Advise(subscriptionLt, solutionEvents.Add);
      // Each project the request reports hands its request-side project to the matching view model
      // built above; projects without one are skipped.
      req.Projects.View(subscriptionLt, proj =>
      {
        if(subscriptionLt.IsTerminated) return;
        if (!newStates.TryGetValue(proj.Project, out var newState))
          return;
        var requestProject = Assertion.NotNull(req.GetProject(proj.Project), "req.GetProject(proj.Project) != null");
        newState.SetNewRequest(requestProject);
      }, proj =>
      {
        // A project vanishing from a live request is treated as an assertion failure unless the
        // subscription or component lifetime has already ended.
        if(subscriptionLt.IsTerminated || lifetime.IsTerminated) return;
        Assertion.Fail("projects shouldn't be removed");
      });
      return newStates;
    }

    /// <summary>
    /// Merges in place. Existing nodes keep their identity and only swap the value of their view
    /// model property, new projects get a node with a fresh property, and projects absent from the
    /// new map are gathered during the loop and removed after it.
    /// </summary>
    private static void FillStates(Lifetime lifetime, Dictionary<IProject, ProjectBuildViewModel> newStates,
      DictionaryEvents<IProject, ProjectBuildNodeValue> viewableStates)
    {
      if (newStates == null)
      {
        viewableStates.Clear();
        return;
      }
      
      foreach (var newState in newStates)
      {
        var project = newState.Key;
        if (viewableStates.TryGetValue(project, out ProjectBuildNodeValue projectState))
          projectState.ViewModel.Value = newState.Value;
        else
          viewableStates[project] = new ProjectBuildNodeValue(project, new Property<ProjectBuildViewModel>(lifetime,
            $"BuilderViewModelManager::projectState for project {project.Name}", newState.Value));
      }
      
      
      List<IProject> removingProjects = new List<IProject>();
      foreach (var state in viewableStates)
      {
        var proj = state.Key;
        if (!newStates.ContainsKey(proj))
          removingProjects.Add(proj);
      }

      foreach (var rProj in removingProjects)
        viewableStates.Remove(rProj);
    }

    /// <summary>
    /// Compares each node's dirty mark with the union of changed and dirty projects, which is read
    /// without resetting the tracker. Data is replaced only where the mark differs. If project A
    /// became dirty and B is clean again, both get new data and refresh fires once; a pass with no
    /// differences fires nothing.
    /// </summary>
    private static void RefreshDirtyState(
      IProjectChangeTracker changeTracker,
      DictionaryEvents<IProject, ProjectBuildNodeValue> viewableStates,
      ISimpleSignal refresh
    )
    {
      ISolutionDirtyState dirtyState = changeTracker.GetDirtyState(SolutionDirtyStateResetMode.DontReset);
      var dirtyProjects = new JetHashSet<IProject>();
      dirtyProjects.AddRange(dirtyState.ChangedProjects);
      dirtyProjects.AddRange(dirtyState.DirtyProjects);

      bool changed = false;
      foreach (var viewableStatePair in viewableStates)
      {
        // The data object is replaced whole rather than modified, so listeners on the property see
        // a new value.
        var vmProperty = viewableStatePair.Value.ViewModel.Value.ViewModelData;
        var vm = vmProperty.Value;
        if (dirtyProjects.Contains(viewableStatePair.Key))
        {
          if (!vm.Dirty)
          {
            vmProperty.Value = PartiallyClone(vm, true);
            changed = true;
          }
        }
        else
        {
          if (vm.Dirty)
          {
            vmProperty.Value = PartiallyClone(vm, false);
            changed = true;
          }
        }
      }

      if (changed) refresh.Fire();
    }

    /// <summary>
    /// The copy keeps the icon, text style, colour icon and filter state, and differs only in the
    /// dirty flag.
    /// </summary>
    private static ProjectBuildViewModelData PartiallyClone(ProjectBuildViewModelData original, bool dirty)
    {
      return new ProjectBuildViewModelData(original.Icon, original.TextStyle, original.IconForColor, original.FilterState, dirty);
    }
  }
}
