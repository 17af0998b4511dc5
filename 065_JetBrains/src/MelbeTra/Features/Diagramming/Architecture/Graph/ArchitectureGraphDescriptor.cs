/*
 * Maintains an architecture diagram of a solution's projects, keeping the checked set of projects,
 * selection, coupling metrics and persistence in step with the solution. The constructor wires
 * three grouped events, refresh, rescan and rebind, whose handlers later run DoRefresh,
 * DoCalculateCoupling and DoRebindPersistentGraph. Public setters and commands only fire these
 * events or queue work under a read lock, so bursts of changes collapse into one pass. mySolution
 * is set and cleared by the solutions view and must be non-null for most commands. Commands check
 * projects through the toolbox descriptor, then select nodes after a delay longer than the refresh
 * interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Diagramming.ApplicationFramework.Loading;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using zaldaNia.Support;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph
{
  public class ArchitectureGraphDescriptor : DiagramDescriptorBase
  {
    #region Fields

    private readonly IArchitecturePersistentGraph myPersistentGraph;
    private readonly ArchitectureToolboxDescriptor myArchitectureToolboxDescriptor;
    private readonly GroupingEvent myRefreshGroupingEvent;
    private readonly GroupingEvent myRescanEvent;
    private readonly GroupingEvent myRebindEvent;
    /// <summary>
    /// Projects still waiting for coupling recalculation; ProjectsToRescan orders this set,
    /// AddProjectToRescan adds to it and ProjectRescanned or RemoveProjectToRescan remove from it.
    /// </summary>
    private readonly JetHashSet<IProject> myDirtyProjects = new JetHashSet<IProject>();
    /// <summary>
    /// Read through IncludeTransitive; changing it fires a grouped refresh.
    /// </summary>
    private bool myIncludeTransitive;
    private readonly CouplingHelper myCouplingHelper;

    /// <summary>
    /// Set only by Entered and cleared by Leaving, so it is null whenever no solution is open;
    /// IsBinded reports this.
    /// </summary>
    [CanBeNull]
    private ISolution mySolution;
    private bool myShowDiff = true;

    private bool myShowPaths;
    /// <summary>
    /// Starts true but is replaced by the stored setting when a solution is given to the
    /// constructor.
    /// </summary>
    private bool myCouplingCalculationEnabled = true;
    private readonly ISettingsStore mySettingsStore;

    #endregion

    #region Properties

    /// <summary>
    /// When solution is null, the grouping events, coupling helper, toolbox descriptor and settings
    /// store stay unset, so the members that use them need a descriptor built with a solution.
    /// </summary>
    public ArchitectureGraphDescriptor(IArchitecturePersistentGraph persistentGraph, [CanBeNull] ISolution solution,
      ArchitectureJalsaTroWrapper wrapper, IActionManager actionManager, IViewable<ISolution> solutions,
      LifetimeDefinition lifetimeDefinition, IActionBarManager actionBarManager, ISettingsStore settingsStore)
      : base(wrapper, actionManager, lifetimeDefinition, actionBarManager, Shell.Instance.Locks)
    {
      myPersistentGraph = persistentGraph;
      if (solution != null)
      {
        // Calls to FireIncoming within the interval are grouped, so several changes within 2 s
        // lead to one coupling calculation, and several within 0.3 s to one refresh.
        myRescanEvent = Shell.Instance.Locks.GroupingEvents[Rgc.Invariant].CreateEvent(DescriptorLifetime, "Rescan",
          TimeSpan.FromSeconds(2), DoCalculateCoupling);
        myRebindEvent = Shell.Instance.Locks.GroupingEvents[Rgc.Invariant].CreateEvent(DescriptorLifetime, "Rebind",
          TimeSpan.FromSeconds(2), DoRebindPersistentGraph);
        myRefreshGroupingEvent = Shell.Instance.Locks.GroupingEvents[Rgc.Invariant].CreateEvent(DescriptorLifetime,
          "ArchitectureGraphRefresh", TimeSpan.FromSeconds(0.3), DoRefresh);
        // Lets data-context queries on the graph control get project model elements from
        // GetProjectModelElement; the handler is pushed for the descriptor lifetime only.
        JalsaTroWrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent,
          (sender, args) => args.DataRules.AddRule("ProjectModelElements", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, GetProjectModelElement), false);
        myCouplingHelper = new CouplingHelper(solution, DescriptorLifetime, Shell.Instance.Locks);
        // Every project in the user view starts out dirty, so the rescan fired next covers the
        // whole solution once.
        myDirtyProjects = solution.GetAllProjects().Where(project => ProjectUtil.IsProjectFromUserView(project)).ToJetHashSet();
        myRescanEvent.FireIncoming();
        var graphSynchronizer = solution.GetComponent<GraphSynchronizer>();
        // Subscribes now and unsubscribes when the descriptor lifetime ends.
        DescriptorLifetime.AddBracket(() => graphSynchronizer.Subscribe(this), () => graphSynchronizer.UnSubscribe(this));
        myArchitectureToolboxDescriptor = new ArchitectureToolboxDescriptor(this, solution);
        // The toolbox descriptor has its own lifetime, which is ended together with this one.
        DescriptorLifetime.AddAction(() => myArchitectureToolboxDescriptor.LifetimeDefinition.Terminate());
        mySettingsStore = settingsStore;
        // Read from the solution context, while the CouplingCalculationEnabled setter writes the
        // value application-wide.
        myCouplingCalculationEnabled = settingsStore.GetValue(solution.ToDataContext(), (DiagramSettings s) => s.CouplingCalculationTurnedOn);
      }
      // Entered runs for each solution that appears and Leaving when it goes, which keeps
      // mySolution current without needing the constructor argument.
      solutions.View(DescriptorLifetime, Entered, Leaving);
    }

    private void Leaving(ISolution solution)
    {
      mySolution = null;
    }

    private void Entered(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>
    /// Null if the wrapper passed to the base class is of another type.
    /// </summary>
    public ArchitectureJalsaTroWrapper ArchitectureJalsaTroWrapper => JalsaTroWrapper as ArchitectureJalsaTroWrapper;
    public IArchitecturePersistentGraph PersistentGraph => myPersistentGraph;
    
    public IArcitectureViewGraph ViewGraph => ArchitectureJalsaTroWrapper.ArchitectureViewModelGraph;
    public bool IsBinded => mySolution != null;

    /// <summary>
    /// Setting the current value again does nothing; a real change fires the grouped refresh, which
    /// rebinds the toolbox to user input.
    /// </summary>
    public bool IncludeTransitive
    {
      get { return myIncludeTransitive; }
      set
      {
        if (myIncludeTransitive == value)
          return;
        myIncludeTransitive = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    /// <summary>
    /// Like IncludeTransitive, only a real change fires the grouped refresh.
    /// </summary>
    public bool ShowDiff
    {
      get
      {
        return myShowDiff;
      }
      set
      {
        if (myShowDiff == value)
        {
          return;
        }
        myShowDiff = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    public bool ShowPossiblePaths
    {
      get
      {
        return myShowPaths;
      }
      set
      {
        if (myShowPaths == value)
        {
          return;
        }
        myShowPaths = value;
        myRefreshGroupingEvent.FireIncoming();
      }
    }

    /// <summary>
    /// Needs an open solution, since nodes are resolved against it.
    /// </summary>
    internal IEnumerable<IProject> ProjectsToRescan
    {
      get
      {
        Assertion.AssertNotNull(mySolution, "solution");
        var openedProjects = new JetHashSet<IProject>();
        // Collects the projects that currently have a node in the toolbox's view graph; nodes that
        // do not resolve to a project are skipped.
        foreach (var diagramGraphNode in myArchitectureToolboxDescriptor.GraphDescriptor.ViewGraph.Nodes)
        {
          var architectureProjectNode = diagramGraphNode as IArchitectureProjectNode;
          if (architectureProjectNode != null)
          {
            var project = architectureProjectNode.GetProjectModelElement(mySolution) as IProject;
            if (project != null)
            {
              openedProjects.Add(project);
            }
          }
        }
        var projectsList = myDirtyProjects.ToList();
        // Sorts projects shown in the diagram ahead of the others and leaves the rest unordered.
        // Example: dirty {A, B, C} with only B shown puts B first, then A and C in any order.
        projectsList.Sort((project, project1) =>
        {
          if (openedProjects.Contains(project) && !openedProjects.Contains(project1))
            return -1;
          if (!openedProjects.Contains(project) && openedProjects.Contains(project1))
            return 1;
          return 0;
        });
        return projectsList;
      }
    }

    public CouplingHelper CouplingHelper => myCouplingHelper;

    /// <summary>
    /// Setting true shows metrics and fires a rescan; setting false stops the coupling helper and
    /// hides metrics. The setting is written on every set, even when the value has not changed.
    /// </summary>
    public bool CouplingCalculationEnabled
    {
      get
      {
        return myCouplingCalculationEnabled;
      }
      set
      {
        myCouplingCalculationEnabled = value;
        mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide)
          .SetValue((DiagramSettings s) => s.CouplingCalculationTurnedOn, value);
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

    #endregion

    #region Methods

    /// <summary>
    /// The solution argument is not used; the grouped rebind handler reads mySolution instead.
    /// </summary>
    public virtual void RebindToSolution(ISolution solution)
    {
      myRebindEvent.FireIncoming();
    }

    #endregion

    public GroupingEvent RebindEvent => myRebindEvent;
    public GroupingEvent RefreshGroupingEvent => myRefreshGroupingEvent;
    public GroupingEvent RescanEvent => myRescanEvent;

    public ArchitectureToolboxDescriptor ToolboxDescriptor
    {
      get { return myArchitectureToolboxDescriptor; }
    }

    /// <summary>
    /// Records the checked projects as seen in the view graph before BindToCurrentSolution changes
    /// the persistent graph, so they can be checked again afterwards. Only valid projects are kept.
    /// </summary>
    private void DoRebindPersistentGraph()
    {
      Assertion.AssertNotNull(mySolution, "can't rebind without solution");
      var checkedProjects = new List<IProject>();
      using (ReadLockCookie.Create())
      {
        foreach (var node in ViewGraph.Nodes)
        {
          var visualArchitectureProjectNode = node as IArchitectureProjectNode;
          if (visualArchitectureProjectNode != null)
          {
            var projectGraphNode = visualArchitectureProjectNode.GetProjectModelElement(mySolution) as IProject;
            if (projectGraphNode != null && projectGraphNode.IsValid())
            {
              checkedProjects.Add(projectGraphNode);
            }
          }
        }
        PersistentGraph.BindToCurrentSolution(mySolution);
      }
      // Restoring is queued as its own step, under a new read lock, after the bind has finished.
      Shell.Instance.Locks.ExecuteOrQueue(DescriptorLifetime, "Restore checked state", () =>
      {
        using (ReadLockCookie.Create())
        {
          myArchitectureToolboxDescriptor.SetCheckedProjectsCore(checkedProjects, true);
        }
      });
    }

    /// <summary>
    /// Runs after the grouped rescan event. It returns at once when calculation is turned off, and
    /// the queued work is tied to the solution lifetime.
    /// </summary>
    private void DoCalculateCoupling()
    {
      Assertion.AssertNotNull(mySolution, "solution");
      if (!myCouplingCalculationEnabled)
        return;
      var codeMetricsManager = mySolution.GetComponent<CodeMetricsManager>();
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "RecalcCoupling", () =>
      {
        using (ReadLockCookie.Create())
        {
          codeMetricsManager.CalculateCoupling(this);
        }
      });
    }

    /// <summary>
    /// Does nothing when no solution is open.
    /// </summary>
    public void SaveCurrentGraph(FileSystemPath path)
    {
      if (mySolution == null)
      {
        return;
      }
      var graphPersistence = mySolution.GetComponent<IGraphPersistence>();
      graphPersistence.WriteToXml(path, myArchitectureToolboxDescriptor.GraphDescriptor.PersistentGraph);
    }

    internal void AddProjectToRescan(IProject project)
    {
      myDirtyProjects.Add(project);
    }

    /// <summary>
    /// Removes the project without firing a rescan, unlike RemoveProjectToRescan.
    /// </summary>
    internal void ProjectRescanned(IProject project)
    {
      myDirtyProjects.Remove(project);
    }

    /// <summary>
    /// Handler of the 0.3 s grouped refresh fired by the display property setters.
    /// </summary>
    private void DoRefresh()
    {
      using (ReadLockCookie.Create())
      {
        myArchitectureToolboxDescriptor.BindToUserInput();
      }
    }

    /// <summary>
    /// Removing a project here also fires the grouped rescan.
    /// </summary>
    internal void RemoveProjectToRescan(IProject project)
    {
      myDirtyProjects.Remove(project);
      myRescanEvent.FireIncoming();
    }

    /// <summary>
    /// Checks the given projects plus the nodes AddReferencedSet adds to the set through
    /// project-model edges, then selects them all.
    /// </summary>
    public void CheckTheseAndReferenced(List<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var referencedSet = GetNodesFromProjects(projects);
          AddReferencedSet(referencedSet, diagramGraphEdge => diagramGraphEdge is IProjectModelEdge);
          myArchitectureToolboxDescriptor.CheckProjects(referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
          // The selection is delayed by the refresh interval plus 50 ms, 0.3 s + 0.05 s = 0.35 s,
          // so it happens after a refresh grouped with the checking would have run.
          Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", myRefreshGroupingEvent.Interval.Add(TimeSpan.FromMilliseconds(50)), () =>
            ArchitectureJalsaTroWrapper.Select(referencedSet));
        }
      });
    }

    /// <summary>
    /// Finds the nodes that have an outgoing project-model edge into the given projects and checks
    /// them together with the given projects. It then selects only the nodes that were added.
    /// </summary>
    public void CheckTheseAndDependent(ICollection<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var dependent = GetNodesFromProjects(projects);
          var toCheckProjects = new JetHashSet<IDiagramGraphNode>(dependent);
          // Searches the persistent graph, not only the visible view graph, so dependents that are
          // not shown yet are found too.
          foreach (var outerNode in ViewGraph.PersistentOwner.Nodes)
          {
            var references = outerNode.Outcoming.SelectNotNull(reference =>
            {
              if(!(reference is IProjectModelEdge node))
                return null;
              return reference.Target;
            });
            if (!references.Intersect(dependent).IsEmpty())
            {
              toCheckProjects.Add(outerNode);
            }
          }
          // When no dependent was found the sizes match, and nothing is checked or selected.
          if (dependent.Count == toCheckProjects.Count)
          {
            return;
          }
          myArchitectureToolboxDescriptor.CheckProjects(toCheckProjects.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
          var newNodes = toCheckProjects.Except(dependent);
          Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", myRefreshGroupingEvent.Interval.Add(TimeSpan.FromMilliseconds(50)), () =>
            myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.Select(newNodes));
        }
      });
    }

    /// <summary>
    /// Projects with no element in the persistent graph, or whose element is not a node, are left
    /// out, so the result can be smaller than the input.
    /// </summary>
    private JetHashSet<IDiagramGraphNode> GetNodesFromProjects(IEnumerable<IProject> projects)
    {
      var result = new JetHashSet<IDiagramGraphNode>();
      foreach (var project in projects)
      {
        if (ViewGraph.PersistentOwner.TryGetGraphElement(project) is IDiagramGraphNode node)
        {
          result.Add(node);
        }
      }
      return result;
    }

    /// <summary>
    /// Checks every project on the path between the edge's source and target, keeping the projects
    /// already checked, and then selects the path nodes.
    /// </summary>
    public void ShowPath(ModulesPathEdge pathReference)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(myArchitectureToolboxDescriptor.Solution.GetLifetime(), "Check selected items", () =>
      {
        using (ReadLockCookie.Create())
        {
          // Non-project nodes on the path are dropped from the checked list but still take part in
          // the selection below.
          var pathNodes = ProjectModelGraphUtils.GetPath(pathReference.Source, pathReference.Target, myArchitectureToolboxDescriptor.GraphDescriptor.ViewGraph);
          var projects = pathNodes.SelectNotNull(node =>
          {
            if(!(node is IProjectModelNode n))
              return null;
            var module = n.GetProjectModelElement(mySolution) as IProject;
            return module;
          }).ToList();
          var alreadySelected = myArchitectureToolboxDescriptor.GetCheckedProjects();
          projects.AddRange(alreadySelected);
          // Removes projects that are both on the path and already checked before they are passed
          // to CheckProjects.
          projects = projects.Distinct().AsList();
          myArchitectureToolboxDescriptor.CheckProjects(projects, true);
          Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", myRefreshGroupingEvent.Interval.Add(TimeSpan.FromMilliseconds(50)), () =>
            ArchitectureJalsaTroWrapper.Select(pathNodes));
        }
      });
    }

    /// <summary>
    /// The selection is read immediately, but the checking is queued. Only selected edges are
    /// used; other selected elements are ignored.
    /// </summary>
    public void ShowOnlySourcesAndTargetsOfSelectedEdges(ISolution solution)
    {
      var selectedEdges = ArchitectureJalsaTroWrapper.GetSelectedElements().OfType<IDiagramGraphEdge>();
      var elementsToRemain = new JetHashSet<IProject>();
      foreach (var selectedEdge in selectedEdges)
      {
        // A source or target that cannot be resolved to a project is skipped. The continue also
        // skips nothing further, since target is the last step.
        if (selectedEdge.Source is IArchitectureProjectNode node)
        {
          // Each edge can add up to two projects, its source and its target, and an edge between
          // one pair adds the same projects twice, which the set merges.
          var project = node.GetElement(solution) as IProject;
          if (project != null)
            elementsToRemain.Add(project);
        }
        if (selectedEdge.Target is IArchitectureProjectNode targetNode)
        {
          var project = targetNode.GetElement(solution) as IProject;
          if (project == null) continue;
          elementsToRemain.Add(project);
        }
      }
      Shell.Instance.Locks.ExecuteOrQueueEx(myArchitectureToolboxDescriptor.Solution.GetLifetime(), "Check only sources and targets", () =>
      {
        myArchitectureToolboxDescriptor.CheckProjects(elementsToRemain.ToList(), true);
      });
    }

    /// <summary>
    /// Like CheckTheseAndReferenced, but the nodes already shown stay checked and only the newly
    /// referenced nodes are selected.
    /// </summary>
    public void AddReferencedSaveCurrent(ICollection<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var referencedSet = GetNodesFromProjects(projects);
          // A copy taken before AddReferencedSet grows the set in place, so the nodes it added can
          // be found afterwards.
          var oldSelection = referencedSet.ToList();
          AddReferencedSet(referencedSet, diagramGraphEdge => diagramGraphEdge is IProjectModelEdge);
          var addedNodes = referencedSet.Except(oldSelection).ToList();
          // Adding the nodes now in the view graph keeps the projects already shown checked. They
          // do not count as added, because addedNodes was worked out first.
          var currentSelection = ViewGraph.Nodes;
          referencedSet.AddRange(currentSelection);
          myArchitectureToolboxDescriptor.CheckProjects(
            referencedSet.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
          Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection",
            myRefreshGroupingEvent.Interval.Add(TimeSpan.FromMilliseconds(50)), () => ArchitectureJalsaTroWrapper.Select(addedNodes));
        }
      });
    }

    /// <summary>
    /// Like CheckTheseAndDependent, but it keeps the nodes already shown and has no early return,
    /// so it checks and selects even when no dependents are found.
    /// </summary>
    public void AddDependentSaveCurrent(List<IProject> projects)
    {
      Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
      Shell.Instance.Locks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var dependent = GetNodesFromProjects(projects);
          var toCheckProjects = new JetHashSet<IDiagramGraphNode>(dependent);
          foreach (var outerNode in ViewGraph.PersistentOwner.Nodes)
          {
            var references = outerNode.Outcoming.OfType<IProjectModelEdge>().SelectNotNull(reference => reference.Target);
            if (!references.Intersect(dependent).IsEmpty())
            {
              toCheckProjects.Add(outerNode);
            }
          }
          // Worked out before the visible nodes are merged in, so only the dependents found here
          // are selected. Example: input {A}, where B references A and C is already shown, checks
          // A, B and C and selects only B.
          var addedNodes = toCheckProjects.Except(dependent).ToList();
          var currentSelection = ViewGraph.Nodes;
          toCheckProjects.AddRange(currentSelection);
          myArchitectureToolboxDescriptor.CheckProjects(toCheckProjects.Select(node => node.TryGetModuleFromElement(mySolution)).ToList(), true);
          Shell.Instance.Locks.QueueAt(mySolution.GetLifetime(), "SaveSelection", myRefreshGroupingEvent.Interval.Add(TimeSpan.FromMilliseconds(50)),
            () => myArchitectureToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.Select(addedNodes));
        }
      });
    }

    protected override string GetActionGroupName()
    {
      return "ArchitectureGraphToolbar";
    }

    /// <summary>
    /// Gives data already in the context first. If there is none, it maps the graph selection to
    /// project model elements through each item's tag and skips items that do not resolve. Returns
    /// null when no solution is open.
    /// </summary>
    protected IProjectModelElement[] GetProjectModelElement(IDataContext dataContext)
    {
      if (mySolution == null)
      {
        return null;
      }
      var projectModelElements = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projectModelElements != null)
      {
        return projectModelElements;
      }
      IGraphSelection graphSelection = JalsaTroWrapper.Selection;
      var result = new List<IProjectModelElement>();
      foreach (var modelItem in graphSelection)
      {
        var visualArchitectureGraphElementBase = ((ITagOwner)modelItem).Tag as IProjectModelGraphElement;
        if (visualArchitectureGraphElementBase != null)
        {
          var graphElement = visualArchitectureGraphElementBase.GetProjectModelElement(mySolution);
          if (graphElement != null)
          {
            result.Add(graphElement);
          }
        }
      }
      return result.ToArray();
    }
  }
}
