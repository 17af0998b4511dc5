/*
 * Opens an architecture diagram of a solution in its own persistable tab. OpenFromSolution defines
 * one lifetime under the solution's lifetime and builds everything under it: the graph wrapper,
 * the descriptor, and a grid that holds a toolbox panel next to the graph control. Data rules
 * pushed on the grid let actions run inside it find the toolbox descriptor and the graph
 * descriptor. OpenTabView then shows the tab, ends the lifetime when the tab's frame closes, and
 * later ticks the toolbox items for the selected projects. Tab names come from CreateMoniker,
 * which numbers repeated names with a static counter shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Shortcuts.ShortcutManager;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PersistableDocument;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Diagramming;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture
{
  [ShellComponent]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class ArchitectureGraphViewer
  {
    /// <summary>
    /// Prefix of every tab name; CreateMoniker appends the solution name and, after the first tab,
    /// a counter suffix.
    /// </summary>
    private const string ToolMoniker = "Architecture view for";
    /// <summary>
    /// Key under which the grid's data rules publish the toolbox descriptor to actions run inside
    /// the tab.
    /// </summary>
    public static readonly DataConstant<ArchitectureToolboxDescriptor>
      ArchitectureToolboxDescriptor =
        new DataConstant<ArchitectureToolboxDescriptor>("ArchitectureToolBoxDescriptor");

    public static readonly DataConstant<ArchitectureGraphDescriptor>
      ArchitectureGraphDescriptor = new DataConstant<ArchitectureGraphDescriptor>("ArchitectureGraphDescriptor");

    /// <summary>
    /// Static, so the numbering is shared by all instances for the process and never resets. The
    /// first named tab gets no suffix, later ones get _1, _2 and so on.
    /// </summary>
    private static int myMonikersCount = 0;

    private readonly IActionBarManager myActionBarManager;
    private readonly ISettingsStore mySettingsStore;

    public ArchitectureGraphViewer(IActionBarManager actionBarManager, ISettingsStore settingsStore)
    {
      myActionBarManager = actionBarManager;
      mySettingsStore = settingsStore;
    }

    public virtual ArchitectureGraphDescriptor OpenFromSolution(
      [NotNull] IArchitecturePersistentGraph persistentGraph, [NotNull] ISolution solution,
      [NotNull] List<IProject> selectedProjects)
    {
      // A child of the solution's lifetime, so it ends when the solution closes as well as when
      // the tab closes.
      var definition = Lifetimes.Define(solution.GetLifetime(), "ArchitectureGraphDescriptor");
      var jalsaTroWrapper = CreateArchitectureWrapper(
        new ArchitectureViewModelGraph(solution, persistentGraph, true, false), definition.Lifetime, solution);
      // Taken from the shell rather than injected, and passed on to the descriptor.
      var actionManager = Shell.Instance.GetComponent<IActionManager>();
      var descriptor = CreateGraphDescriptor(solution, persistentGraph, actionManager, jalsaTroWrapper, definition);
      var gridControl = new ArchitectureGrid();
      var toolBoxView = new ArchitectureToolBoxPanelWPF(descriptor.ToolboxDescriptor, definition.Lifetime,
        Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>());
      var toolBox = new EitherControl(toolBoxView);
      gridControl.Toolbox.Children.Add(toolBox);
      gridControl.GraphControlContainer.Children.Add(jalsaTroWrapper.WindowControl);
      // Detaches the graph control when the tab or the solution closes, so the grid no longer holds it.
      definition.Lifetime.AddAction(() => gridControl.GraphControlContainer.Children.Clear());
      AvalonEx.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(gridControl, definition.Lifetime,
        GetDataRulesEventArgs.GetDataRulesEvent,
        (sender, args) => DataRules.AddRule<ArchitectureToolboxDescriptor>(args.DataRules,
          "ArchitectureToolBoxDescriptor", ArchitectureToolboxDescriptor,
          dataContext => descriptor.ToolboxDescriptor), false);
      // Registered under the platform's general diagram descriptor key, not
      // ArchitectureGraphDescriptor, so actions that look up a DiagramDescriptorBase get this
      // architecture descriptor.
      AvalonEx.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(gridControl, definition.Lifetime,
        GetDataRulesEventArgs.GetDataRulesEvent,
        (sender, args) => DataRules.AddRule<DiagramDescriptorBase>(args.DataRules,
          "ArchitectureGraphDescriptor", DefaultPlatformGraphViewer.DiagramDescriptor,
          (IDataContext dataContext) => descriptor), false);

      // The data rules are already attached when the tab is shown.
      OpenTabView(solution, selectedProjects, descriptor, gridControl, toolBoxView, definition);
      return descriptor;
    }

    protected virtual void OpenTabView(ISolution solution, List<IProject> selectedProjects,
      ArchitectureGraphDescriptor descriptor, ArchitectureGrid gridControl,
      ArchitectureToolBoxPanelWPF toolBoxView, LifetimeDefinition definition)
    {
      // The solution is always passed here, so CreateMoniker takes its solution branch for tabs
      // opened this way.
      var persistableView =
        Shell.Instance.GetComponent<PersistableViewManager>().
          CreatePersistableView(definition,
            new PersistableDocument(CreateMoniker(selectedProjects, solution)), gridControl,
            ShortcutScope.Global);
      persistableView.Open();
      // Closing the tab terminates the lifetime. That runs the cleanup registered earlier and
      // removes both data-rule handlers.
      persistableView.WindowFrame.Closed.Advise(definition.Lifetime, definition.Terminate);
      // Runs about one second later and is tied to the solution's lifetime, so it is dropped if
      // the solution closes first. It ticks each toolbox item whose occurrence is one of the
      // selected projects.
      Shell.Instance.Locks.QueueAt(solution.GetLifetime(), "QueueCheckItems",
        1000.Milliseconds(),
        () => toolBoxView.CheckItems(occurrence => IsSelected(occurrence, selectedProjects)));
    }

    /// <summary>
    /// Example: for solution "Foo" the first call returns "Architecture view for Foo" and the next
    /// returns "Architecture view for Foo_1". With no solution and no projects it returns the
    /// prefix followed directly by a random five-character name, with no space, and leaves the
    /// counter unchanged.
    /// </summary>
    private string CreateMoniker(IEnumerable<IProject> selectedProjects, ISolution solution = null)
    {
      var firstProject = selectedProjects.FirstOrDefault();
      string monikerName;
      if (solution != null)
        monikerName = ToolMoniker + " " + solution.Name;
      else if (firstProject != null)
        monikerName = ToolMoniker + " " + firstProject.GetSolution().Name;
      else
        return ToolMoniker + StringUtil.GenerateRandomName(5);
      if (myMonikersCount == 0)
      {
        myMonikersCount++;
        return monikerName;
      }

      var result = monikerName + "_" + myMonikersCount;
      myMonikersCount++;
      return result;
    }

    /// <summary>
    /// Builds the diagram wrapper from shell components. The solution may be null.
    /// </summary>
    protected virtual ArchitectureJalsaTroWrapper CreateArchitectureWrapper(IArcitectureViewGraph viewGraph,
      Lifetime lifetime, [CanBeNull] ISolution solution)
    {
      var actionBarManager =
        Shell.Instance.GetComponent<IActionBarManager>();
      var uiApplication = Shell.Instance.GetComponent<IUIApplication>();
      var jalsaTroWrapper = new ArchitectureJalsaTroWrapper(viewGraph, lifetime, actionBarManager,
        uiApplication, solution, Shell.Instance.GetComponent<IMainWindowPopupWindowContext>(),
        Shell.Instance.GetComponent<IColorThemeManager>());
      return jalsaTroWrapper;
    }

    /// <summary>
    /// The descriptor also gets the list of all open solutions and the settings store and action
    /// bar manager injected into this component.
    /// </summary>
    protected virtual ArchitectureGraphDescriptor CreateGraphDescriptor(ISolution solution,
      IArchitecturePersistentGraph persistentGraph, IActionManager actionManager,
      ArchitectureJalsaTroWrapper jalsaTroGraphWrapperBase, LifetimeDefinition lifetimeDefinition)
    {
      var solutionsManager = Shell.Instance.GetComponent<SolutionsManager>();
      var descriptor = new ArchitectureGraphDescriptor(persistentGraph, solution,
        jalsaTroGraphWrapperBase, actionManager, solutionsManager.Solutions, lifetimeDefinition, myActionBarManager,
        mySettingsStore);
      return descriptor;
    }

    /// <summary>
    /// Only project-item occurrences whose item is an IProject can match. Files, folders and other
    /// occurrence kinds give false.
    /// </summary>
    private bool IsSelected(IOccurrence occurrence, ICollection<IProject> selectedProjects)
    {
      var projectItemOccurrence = occurrence as ProjectItemOccurrence;
      if (projectItemOccurrence == null)
      {
        return false;
      }

      var project = projectItemOccurrence.ProjectItem as IProject;

      if (project == null)
      {
        return false;
      }

      return selectedProjects.Contains(project);
    }
  }
}
