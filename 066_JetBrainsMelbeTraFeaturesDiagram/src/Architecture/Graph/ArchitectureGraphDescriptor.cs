/*
 * Builds and drives an architecture diagram of projects: it holds the persistent graph and a
 * toolbox descriptor, and turns view toggles and user commands into grouped events and queued work
 * under read locks. When a solution is passed in, the constructor creates three grouping events
 * (rescan runs DoCalculateCoupling, rebind runs DoRebindPersistentGraph, refresh runs DoRefresh),
 * marks every user-view project dirty and fires a first rescan. mySolution follows the open
 * solution through the solutions viewable, and most commands assert it is set. The
 * check-and-select commands each build a set of graph nodes, check the matching projects in the
 * toolbox, and then queue a selection delayed by the refresh interval plus 50 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Wrapper;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph
{
  public class ArchitectureGraphDescriptor : DiagramDescriptorBase
  {
    /// <summary>
    /// Persistent graph behind the diagram; DoRebindPersistentGraph binds it to the current
    /// solution.
    /// </summary>
    readonly IArchitecturePersistentGraph myPersistentGraph;
    /// <summary>
    /// Owns which projects are checked; almost every command here ends in its CheckProjects. Its
    /// lifetime is terminated when this descriptor's lifetime ends.
    /// </summary>
    readonly ArchitectureToolboxDescriptor myArchitectureToolboxDescriptor;
    /// <summary>
    /// Groups refresh requests and runs DoRefresh on a 0.3 s interval; raised by the three view
    /// toggles.
    /// </summary>
    readonly GroupingEvent myRefreshGroupingEvent;
    /// <summary>
    /// Projects whose coupling must be recomputed. It starts as all user-view projects, grows
    /// through AddProjectToRescan and shrinks through ProjectRescanned or RemoveProjectToRescan;
    /// being a set, adding a project twice leaves one entry.
    /// </summary>
    readonly JetHashSet<IProject> myDirtyProjects;
    /// <summary>
    /// Runs DoCalculateCoupling on a 2 s interval.
    /// </summary>
    readonly GroupingEvent myRescanEvent;

    /// <summary>
    /// Set by Entered and cleared by Leaving; null means not bound (IsBinded is false), and the
    /// asserting commands then fail.
    /// </summary>
    [CanBeNull] ISolution mySolution;
    bool myShowPaths;

    /// <summary>
    /// Runs DoRebindPersistentGraph on a 2 s interval; RebindToSolution only fires it.
    /// </summary>
    readonly GroupingEvent myRebindEvent;
    bool myIncludeTransitive;
    bool myShowDiff;
    /// <summary>
    /// Created for the constructor's solution; Stop is called when coupling calculation is switched
    /// off.
    /// </summary>
    readonly CouplingHelper myCouplingHelper;
    readonly ISettingsStore mySettingsStore;
    /// <summary>
    /// Cached value of DiagramSettings.CouplingCalculationTurnedOn; DoCalculateCoupling returns
    /// early while it is false.
    /// </summary>
    bool myCouplingCalculationEnabled;

    public ArchitectureGraphDescriptor(IArchitecturePersistentGraph persistentGraph, [CanBeNull] ISolution solution,
      ArchitectureJalsaTroWrapper wrapper, IActionManager actionManager,
      IViewable<ISolution> solutions, LifetimeDefinition lifetimeDefinition,
      IActionBarManager actionBarManager, ISettingsStore settingsStore)
      : base(wrapper, actionManager, lifetimeDefinition, actionBarManager, Shell.Instance.Locks)
    {
      myPersistentGraph = persistentGraph;
      // Only this branch assigns the events, coupling helper, dirty set, toolbox descriptor and
      // settings store; with a null solution they stay null and only the solution tracking at the
      // end of the constructor is wired.
      if (solution != null)
      {
        myRescanEvent = Shell.Instance.Locks.GroupingEvents[Rgc.ForGuardedCommands].CreateEvent(DescriptorLifetime, "Rescan", TimeSpan.FromSeconds(2.0), DoCalculateCoupling);
        myRebindEvent = Shell.Instance.Locks.GroupingEvents[Rgc.ForGuardedCommands].CreateEvent(DescriptorLifetime, "Rebind", TimeSpan.FromSeconds(2.0), DoRebindPersistentGraph);
        myRefreshGroupingEvent = Shell.Instance.Locks.GroupingEvents[Rgc.ForGuardedCommands].CreateEvent(DescriptorLifetime, "ArchitectureGraphRefresh", TimeSpan.FromSeconds(0.3), DoRefresh);
        
        // Registers a data rule so that requests for PROJECT_MODEL_ELEMENTS on the graph control
        // are answered by GetProjectModelElement, mapping selected diagram items to project model
        // elements.
        JalsaTroWrapper.GraphControl.PushHandler(DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent,
                                               new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) =>
                                               args.DataRules.AddRule("ProjectModelElements", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS,
                                                 GetProjectModelElement)), false);
        myCouplingHelper = new CouplingHelper(solution, DescriptorLifetime, Shell.Instance.Locks);
        // Every user-view project starts dirty, so the first coupling pass covers all of them.
        myDirtyProjects = solution.GetAllProjects().Where(project => ProjectUtil.IsProjectFromUserView(project)).ToJetHashSet();
        // DoCalculateCoupling reads the coupling flag when the event runs, not when it is fired
        // here.
        myRescanEvent.FireIncoming();
        var graphSynchronizer = solution.GetComponent<GraphSynchronizer>();
        // Subscribes when the bracket opens and unsubscribes when the descriptor lifetime ends.
        DescriptorLifetime.AddBracket(() => graphSynchronizer.Subscribe(this), () => graphSynchronizer.UnSubscribe(this));

        myArchitectureToolboxDescriptor = new ArchitectureToolboxDescriptor(this, solution);
        DescriptorLifetime.AddAction(() => myArchitectureToolboxDescriptor.LifetimeDefinition.Terminate());
        mySettingsStore = settingsStore;
        // Reads the toggle in the solution's data context; the CouplingCalculationEnabled setter
        // writes it application-wide.
        myCouplingCalculationEnabled = settingsStore.GetValue(solution.ToDataContext(), (DiagramSettings s) => s.CouplingCalculationTurnedOn);
      }

      // Entered runs for each solution the viewable holds and Leaving when it goes, for the
      // descriptor's lifetime; this is how mySolution and IsBinded follow the open solution. It
      // runs even when no solution was passed.
      solutions.View(DescriptorLifetime, Entered, Leaving);
    }

    void Leaving(ISolution solution)
    {
      mySolution = null;
    }

    void Entered(ISolution @solution)
    {
      mySolution = solution;
    }

    public ArchitectureJalsaTroWrapper ArchitectureJalsaTroWrapper
    {
      get { return JalsaTroWrapper as ArchitectureJalsaTroWrapper; }
    }

    public IArchitecturePersistentGraph PersistentGraph
    {
      get { return myPersistentGraph; }
    }

    public IArcitectureViewGraph ViewGraph
    {
      get { return ArchitectureJalsaTroWrapper.ArchitectureViewModelGraph; }
    }

    /// <summary>
    /// Reflects only whether a solution is currently tracked.
    /// </summary>
    public bool IsBinded
    {
      get { return mySolution != null; }
    }

    public bool IncludeTransitive
    {
      get { return myIncludeTransitive; }
      set
      {
        // Assigning the current value returns early, so only a real change queues a refresh.
        if (myIncludeTransitive == value)
          return;
        myIncludeTransitive = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    public bool ShowDiff
    {
      get { return myShowDiff; }
      set
      {
        // Same change-only refresh as IncludeTransitive.
        if (myShowDiff == value)
          return;
        myShowDiff = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    public bool ShowPossiblePaths
    {
      get { return myShowPaths; }
      set
      {
        // Same change-only refresh as IncludeTransitive.
        if (myShowPaths == value)
          return;
        myShowPaths = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    /// <summary>
    /// Dirty projects ordered so that those shown as project nodes in the toolbox's view graph come
    /// first. The comparer gives -1 only when the first project is shown and the second is not, 1
    /// for the reverse, 0 otherwise; e.g. dirty {A, B, C} with only C on the diagram yields C
    /// first, then A and B in no fixed order, since List.Sort is unstable.
    /// </summary>
    internal IEnumerable<IProject> ProjectsToRescan
    {
      get
      {
        Assertion.AssertNotNull(mySolution, "solution");
        var openedProjects = new JetHashSet<IProject>();
        // Nodes that are not project nodes, or that do not resolve to an IProject, are skipped.
        foreach (var node in myArchitectureToolboxDescriptor.GraphDescriptor.ViewGraph.Nodes)
        {
          var projectModelNode = node as IArchitectureProjectNode;
          if (projectModelNode == null)
            continue;
          var projectModelElement = projectModelNode.GetProjectModelElement(mySolution) as IProject;
          if (projectModelElement != null )
            openedProjects.Add(projectModelElement);
        }

        // Sorting a copy leaves the set untouched, and later changes to the set do not alter the
        // returned list.
        var dirtyProjects = myDirtyProjects.ToList();
        dirtyProjects.Sort(
          (project, otherProject) => openedProjects.Contains(project) && !openedProjects.Contains(otherProject)
          ? -1
          : !openedProjects.Contains(project) && openedProjects.Contains(otherProject)
            ? 1
            : 0);
        return dirtyProjects;
      }
    }

    public CouplingHelper CouplingHelper
    {
      get { return myCouplingHelper; }
    }

    public bool CouplingCalculationEnabled
    {
      get { return myCouplingCalculationEnabled; }
      // Every assignment writes the setting, even when the value is unchanged. On: metrics are
      // shown and a rescan is queued. Off: the helper is stopped and metrics are hidden.
      set
      {
        myCouplingCalculationEnabled = value;
        // Binds at application-wide scope, so the value is stored application-wide and not in the
        // solution context the constructor read from.
        var store = mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide, BindToContextFlags.DefaultBehavior);
        store.SetValue((DiagramSettings s) => s.CouplingCalculationTurnedOn, value);
        if (value)
        {
          myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.ShowMetrics = true;
          myRescanEvent.FireIncoming();
        }
        else
        {
          myCouplingHelper.Stop();
          myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.ShowMetrics = false;
        }
      }
    }

    /// <summary>
    /// Only fires the rebind event; DoRebindPersistentGraph later works with mySolution as it
    /// stands when the event runs.
    /// </summary>
    public virtual void RebindToSolution([NotNull] ISolution solution)
    {
      myRebindEvent.FireIncoming();
    }

    public GroupingEvent RebindEvent
    {
      get { return myRebindEvent; }
    }

    public GroupingEvent RefreshGroupingEvent
    {
      get { return myRefreshGroupingEvent; }
    }

    public GroupingEvent RescanEvent
    {
      get { return myRescanEvent; }
    }

    public ArchitectureToolboxDescriptor ToolboxDescriptor
    {
      get { return myArchitectureToolboxDescriptor; }
    }

    protected override string GetActionGroupName()
    {
      return "ArchitectureGraphToolbar";
    }

    /// <summary>
    /// Data-rule callback: null without a solution, an existing PROJECT_MODEL_ELEMENTS value in the
    /// context wins, else it maps selected items whose Tag is an IProjectModelGraphElement. An
    /// empty selection yields an empty array, not null.
    /// </summary>
    protected IProjectModelElement[] GetProjectModelElement(IDataContext dataContext)
    {
      if (mySolution == null)
        return null;
      IProjectModelElement[] elements = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);

      if (elements != null)
        return elements;

      var selection = JalsaTroWrapper.Selection;
      var result = new List<IProjectModelElement>();
      foreach (IModelItem node in selection)
      {
        var projectNode = node.Tag as IProjectModelGraphElement;
        if (projectNode != null)
        {
          var projectModelElement = projectNode.GetProjectModelElement(mySolution);
          if (projectModelElement != null)
            result.Add(projectModelElement);
        }
      }

      return result.ToArray();
    }

    /// <summary>
    /// Captures the valid projects on the diagram before BindToCurrentSolution, then queues a step
    /// that checks them again, so the diagram shows the same projects after rebinding.
    /// </summary>
    void DoRebindPersistentGraph()
    {
      Assertion.AssertNotNull(mySolution, "can't rebind without solution");
      var checkedProjects = new List<IProject>();
      using (ReadLockCookie.Create())
      {
        foreach (var node in ViewGraph.Nodes)
        {
          var projectModelNode = node as IArchitectureProjectNode;
          if (projectModelNode == null)
            continue;
          var projectModelElement = projectModelNode.GetProjectModelElement(mySolution) as IProject;
          if (projectModelElement != null && projectModelElement.IsValid())
            checkedProjects.Add(projectModelElement);
        }
        PersistentGraph.BindToCurrentSolution(mySolution);
      }
      // Restoring runs as separate queued work bound to the descriptor lifetime, under its own
      // read lock.
      Shell.Instance.Locks.ExecuteOrQueue(DescriptorLifetime, "Restore checked state", () =>
        {
          using (ReadLockCookie.Create())
          {
            myArchitectureToolboxDescriptor.SetCheckedProjectsCore(checkedProjects, true);
          }
        });
    }

    /// <summary>
    /// The metrics manager is resolved now; the calculation itself is queued on the solution's
    /// lifetime and runs under a read lock.
    /// </summary>
    void DoCalculateCoupling()
    {
      Assertion.AssertNotNull(mySolution, "solution");
      if (!myCouplingCalculationEnabled)
        return;
      var codeMetricsManager = mySolution.GetComponent<CodeMetricsManager>();
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "RecalcCoupling",
        () =>
        {
          using (ReadLockCookie.Create())
          {
            codeMetricsManager.CalculateCoupling(this);
          }
        });
    }

    /// <summary>
    /// Does nothing without a solution; writes the toolbox graph descriptor's persistent graph, not
    /// necessarily myPersistentGraph.
    /// </summary>
    public void SaveCurrentGraph(FileSystemPath path)
    {
      if (mySolution == null)
        return;
      var persitence = mySolution.GetComponent<IGraphPersistence>();
      persitence.WriteToXml(path, myArchitectureToolboxDescriptor.GraphDescriptor.PersistentGraph);
    }

    internal void AddProjectToRescan(IProject project)
    {
      myDirtyProjects.Add(project);
    }

    /// <summary>
    /// Unlike RemoveProjectToRescan, this does not fire a rescan.
    /// </summary>
    internal void ProjectRescanned(IProject project)
    {
      myDirtyProjects.Remove(project);
    }

    /// <summary>
    /// Rebinds the toolbox to its current user input under a read lock; this is where the toggles'
    /// queued refresh lands.
    /// </summary>
    void DoRefresh()
    {
      using (ReadLockCookie.Create())
      {
        myArchitectureToolboxDescriptor.BindToUserInput();
      }
    }

    /// <summary>
    /// Removes the project and queues a coupling rescan.
    /// </summary>
    internal void RemoveProjectToRescan(IProject project)
    {
      myDirtyProjects.Remove(project);
      myRescanEvent.FireIncoming();
    }

    /// <summary>
    /// Maps the projects to graph nodes, widens the set through AddReferencedSet following only
    /// project-model edges, checks the projects of that whole set, and then selects the whole set.
    /// </summary>
    public void CheckTheseAndReferenced(List<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items",
        () =>
        {
          using (ReadLockCookie.Create())
          {
            var referencedSet = GetNodesFromProjects(projects);
            AddReferencedSet(referencedSet, diagramGraphEdge => diagramGraphEdge is IProjectModelEdge);

            myArchitectureToolboxDescriptor.CheckProjects(referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
            // Selection is queued at refresh interval plus 50 ms, 0.35 s with the 0.3 s refresh
            // set in the constructor.
            Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", (myRefreshGroupingEvent.Interval).Add(TimeSpan.FromMilliseconds(50)), (() =>
              {
                ArchitectureJalsaTroWrapper.Select(referencedSet);
              }));
          }
        });
    }

    /// <summary>
    /// Adds each persistent node with a project-model edge into one of the given nodes. This is one
    /// level only: given B with A→B and C→A, A is added but C is not. Only the newly added nodes
    /// are selected.
    /// </summary>
    public void CheckTheseAndDependent(ICollection<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
        {
          using (ReadLockCookie.Create())
          {
            var dependentNodes = GetNodesFromProjects(projects);
            var referencedSet = new JetHashSet<IDiagramGraphNode>(dependentNodes);

            // Iterates the persistent owner's nodes rather than the view graph, so dependents not
            // yet shown are found.
            foreach (var diagramGraphNode in ViewGraph.PersistentOwner.Nodes)
            {
              var outcomings = diagramGraphNode.Outcoming.SelectNotNull(
                reference =>
                {
                  if (!(reference is IProjectModelEdge))
                    return null;
                  return reference.Target;
                });
              if (outcomings.Intersect(dependentNodes).IsEmpty())
                continue;
              referencedSet.Add(diagramGraphNode);
            }
            
            // When no dependent was found, nothing is checked and nothing is selected.
            if (dependentNodes.Count == referencedSet.Count)
              return;
            myArchitectureToolboxDescriptor.CheckProjects(referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
            var newNodes = referencedSet.Except(dependentNodes);
            Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", (myRefreshGroupingEvent.Interval).Add(TimeSpan.FromMilliseconds(50)),
              () => myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.Select(newNodes));
          }
        });
    }

    /// <summary>
    /// Projects without a graph element are skipped; duplicates collapse into one node.
    /// </summary>
    JetHashSet<IDiagramGraphNode> GetNodesFromProjects(IEnumerable<IProject> projects)
    {
      JetHashSet<IDiagramGraphNode> referencedSet = new JetHashSet<IDiagramGraphNode>();
      foreach (var project in projects)
      {
        var node = ViewGraph.PersistentOwner.TryGetGraphElement(project) as IDiagramGraphNode;
        if (node != null)
          referencedSet.Add(node);
      }
      return referencedSet;
    }

    /// <summary>
    /// Finds the node path between the edge's ends in the toolbox view graph, unites its projects
    /// with those already checked, removes duplicates, checks them, and then selects the path nodes
    /// after the usual delay.
    /// </summary>
    public void ShowPath(ModulesPathEdge pathReference)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      // The outer work is bound to the toolbox descriptor's solution lifetime, while the inner
      // selection uses mySolution's.
      Shell.Instance.Locks.ExecuteOrQueueEx(myArchitectureToolboxDescriptor.Solution.GetLifetime(), "Check selected items", () =>
        {
          using (ReadLockCookie.Create())
          {
            var pathNodes = ProjectModelGraphUtils.GetPath(pathReference.Source, pathReference.Target, myArchitectureToolboxDescriptor.GraphDescriptor.ViewGraph);
            // Path nodes that are not project model nodes, or that do not resolve to an IProject,
            // are left out of the checked set but are still selected.
            var entitiesFromPath = pathNodes.SelectNotNull(node => (node as IProjectModelNode)?.GetProjectModelElement(mySolution) as IProject).ToList();
            var nullModules = myArchitectureToolboxDescriptor.GetCheckedProjects();
            entitiesFromPath.AddRange(nullModules);
            var modules = entitiesFromPath.Distinct().ToList();
            myArchitectureToolboxDescriptor.CheckProjects(modules, true);
            Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", (myRefreshGroupingEvent.Interval).Add(TimeSpan.FromMilliseconds(50)),
              () => ArchitectureJalsaTroWrapper.Select(pathNodes));
          }
        });
    }

    /// <summary>
    /// Keeps only the projects at either end of the selected edges. A source or target node that
    /// does not resolve to a project is skipped.
    /// </summary>
    public void ShowOnlySourcesAndTargetsOfSelectedEdges(ISolution solution)
    {
      // Edges are read and resolved right away, without a read lock, against the solution passed
      // in; only the final CheckProjects is queued.
      var references = ArchitectureJalsaTroWrapper.GetSelectedElements().Select(element => element as IDiagramGraphEdge);
      var elementsToRemain = new JetHashSet<IProject>();
      foreach (var reference in references)
      {
        var source = reference.Source as IArchitectureProjectNode;
        if (source != null)
        {
          var elementSource = source.GetElement(solution) as IProject;
          if (elementSource != null)
            elementsToRemain.Add(elementSource);
        }
        
        var target = reference.Target as IArchitectureProjectNode;
        if (target == null)
          continue;

        var elementTarget = target.GetElement(solution) as IProject;
        if (elementTarget != null)
          elementsToRemain.Add(elementTarget);
      }

      Shell.Instance.Locks.ExecuteOrQueueEx(myArchitectureToolboxDescriptor.Solution.GetLifetime(), "Check only sources and targets",
        () =>
        {
          // Checks exactly the collected projects; an empty selection passes an empty list.
          myArchitectureToolboxDescriptor.CheckProjects(elementsToRemain.ToList(), true);
        });
    }

    /// <summary>
    /// Like CheckTheseAndReferenced, but it keeps every node already in the view graph checked and
    /// selects only the nodes that the reference expansion added.
    /// </summary>
    public void AddReferencedSaveCurrent(ICollection<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items",
                             () =>
                             {
                               using (ReadLockCookie.Create())
                               {
                                 var referencedSet = GetNodesFromProjects(projects);
                                 // Snapshot of the starting nodes, taken before expansion, so
                                 // addedNodes can be worked out afterwards.
                                 var initialNodes = referencedSet.ToList();
                                 AddReferencedSet(referencedSet, diagramGraphEdge => diagramGraphEdge is IProjectModelEdge);
                                 // Materialised before the view nodes are merged in, so nodes
                                 // already on the diagram are not selected. E.g. start {A},
                                 // expansion adds B, view holds {A, D}: checked {A, B, D},
                                 // selected {B}.
                                 var addedNodes = referencedSet.Except(initialNodes).ToList();

                                 // Add already selected nodes
                                 var nodesToRemain = ViewGraph.Nodes;
                                 referencedSet.AddRange(nodesToRemain);
                                 myArchitectureToolboxDescriptor.CheckProjects(
                                   referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
                                 Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection",
                                               (myRefreshGroupingEvent.Interval).Add(TimeSpan.FromMilliseconds(50)),
                                               () =>
                                               ArchitectureJalsaTroWrapper.Select(addedNodes));
                               }
                             });
    }

    /// <summary>
    /// Keeps the current diagram, like AddReferencedSaveCurrent, and adds direct dependents only.
    /// Unlike CheckTheseAndDependent, it still checks projects when no dependent is found.
    /// </summary>
    public void AddDependentSaveCurrent(List<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items",
                             () =>
                             {
                               using (ReadLockCookie.Create())
                               {
                                 var dependentNodes = GetNodesFromProjects(projects);
                                 var referencedSet = new JetHashSet<IDiagramGraphNode>(dependentNodes);

                                 foreach (var diagramGraphNode in ViewGraph.PersistentOwner.Nodes)
                                 {
                                   // OfType keeps only project-model edges, the same filter
                                   // CheckTheseAndDependent applies with its null-returning
                                   // lambda.
                                   var outcomings = diagramGraphNode.Outcoming.OfType<IProjectModelEdge>().SelectNotNull(reference => reference.Target);
                                   if (outcomings.Intersect(dependentNodes).IsEmpty())
                                     continue;
                                   referencedSet.Add(diagramGraphNode);
                                 }

                                 // Computed before merging the view nodes, so only new dependents
                                 // are selected later.
                                 var addedNodes = referencedSet.Except(dependentNodes).ToList();
                                 var nodesToRemain = ViewGraph.Nodes;
                                 referencedSet.AddRange(nodesToRemain);
                                 myArchitectureToolboxDescriptor.CheckProjects(
                                   referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
                                 Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection",
                                               (myRefreshGroupingEvent.Interval).Add(TimeSpan.FromMilliseconds(50)),
                                               () =>
                                               myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.Select(addedNodes));
                               }
                             });
    }
  }
}
