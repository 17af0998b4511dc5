/*
 * Shows a checkable tree of project occurrences for an architecture diagram toolbox and keeps its
 * check marks in step with the toolbox descriptor in both directions. Checking or unchecking a
 * node fires a 50 ms grouping event. That event's handler sends the checked projects, collected by
 * GetScope, to the descriptor. When the descriptor reports a new project set, the marks are
 * redrawn inside DontChangeModelCookie, which sets myDontFireModel so the redraw is not sent back.
 * Diagram deletions and selection also drive check marks, and Ctrl+Z/Ctrl+Y are passed to the
 * graph's undo and redo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using Key = System.Windows.Input.Key;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.UI.Application;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Extensions;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox
{
  /// <summary>
  /// ToolboxDescriptor is the base Controller cast to ArchitectureToolboxDescriptor, so it is null
  /// for any other controller.
  /// </summary>
  public class ArchitectureToolBoxPanelWPF : TreeGridBrowserPanel
  {
    private readonly GroupingEvent myViewChangedEvent;
    /// <summary>
    /// Only DontChangeModelCookie sets this flag; while it is true, check changes are not passed on
    /// to the descriptor.
    /// </summary>
    private bool myDontFireModel;
    public ArchitectureToolBoxPanelWPF(TreeModelBrowserDescriptor descriptor, Lifetime lifetime,
      IUIApplication environment, IActionBarManager actionBarManager)
      : base(lifetime, descriptor, environment, actionBarManager, Shell.Instance.GetComponent<ResultListManager>(),
        Shell.Instance.GetComponent<IWindowsHookManager>(), Shell.Instance.GetComponent<IActionsAvailabilityService>())
    {
      // Nodes start unchecked, and every check change is routed to OnNodeStateChanged.
      IsCheckable = true;
      DefaultCheckedState = false;
      CheckedStateChanged += OnNodeStateChanged;

      this.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
        (sender, args) =>
        {
          // Lets data-context consumers ask for project model elements; GetProjectModelElement
          // answers from the selected tree nodes.
          args.DataRules.AddRule(
            "ProjectModelElementFromArchOccurrence", 
            ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS,
            GetProjectModelElement);
        });

      this.PushHandler<KeyEventHandler>(lifetime, Keyboard.KeyUpEvent, KeyEventHandler);

      // Check changes fire this event instead of calling ViewStateChanged directly, so several
      // toggles can be grouped under the 50 ms delay.
      myViewChangedEvent = Shell.Instance.Locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime, "ViewChanged",
        TimeSpan.FromMilliseconds(50), ViewStateChanged);

      if (ToolboxDescriptor != null)
      {
        ToolboxDescriptor.CheckedProjectsChange.Advise(lifetime, projects =>
        {
          using (ReadLockCookie.Create())
          {
            // A node ends up checked only when its value is a ProjectItemOccurrence for an
            // IProject in the new set. Every other node, including those whose value is not an
            // occurrence, is unchecked. The view-only variant keeps this redraw from firing back
            // into the descriptor.
            CheckItemsViewOnly(occurrence =>
            {
              var projectItemOccurrence = occurrence as ProjectItemOccurrence;
              if (projectItemOccurrence != null &&
                  projectItemOccurrence.ProjectItem is IProject inputProject)
              {                
                return projects.Contains(inputProject);
              }

              return false;
            });
          }
        });
        ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.ItemDeletedSignal.Advise(lifetime,
          UncheckDeletedItems);
      }
    }

    private void KeyEventHandler(object sender, KeyEventArgs keyEventArgs)
    {
      // The modifier test is bitwise, so Ctrl combined with other modifiers also triggers undo or
      // redo.
      if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
      {
        if (keyEventArgs.Key == Key.Y)
        {
          ToolboxDescriptor.GraphDescriptor.Redo();
        }

        if (keyEventArgs.Key == Key.Z)
        {
          ToolboxDescriptor.GraphDescriptor.Undo();
        }
      }
    }

    private void ViewStateChanged()
    {
      if (myDontFireModel)
      {
        return;
      }

      using (ReadLockCookie.Create())
      {
        // Sends the projects that are checked now, so the descriptor gets the whole current set
        // rather than individual changes.
        ToolboxDescriptor.CheckProjects(GetScope(), false);
      }
    }

    /// <summary>
    /// Returns null rather than an empty array when no selected node holds a project item. For
    /// example, selecting two project nodes and one folder of another kind yields an array of two.
    /// </summary>
    private IProjectModelElement[] GetProjectModelElement(IDataContext context)
    {
      var results = new LocalList<IProjectModelElement>();

      var nodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
        return null;

      foreach (var node in nodes)
      {
        var occurrence = node.DataValue as ProjectItemOccurrence;
        if (occurrence != null)
        {
          var projectItem = occurrence.ProjectItem;
          if (projectItem != null)
            results.Add(projectItem);
        }
      }

      if (!results.IsEmpty())
        return results.ResultingList().ToArray();
      return null;
    }

    private void UncheckDeletedItems(ICollection<IDiagramGraphElement> diagramGraphElements)
    {
      // The work runs now or is queued for the panel's Lifetime, and it reads the project model
      // under a read lock. The argument is not read; the diagram's selected leaf nodes, mapped to
      // modules, decide which project nodes get unchecked, and no node is ever checked here.
      Shell.Instance.Locks.ExecuteOrQueueEx(Lifetime, "Uncheck items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var solution = ToolboxDescriptor.Solution;
          var modules = ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes()
            .SelectNotNull(node => node.TryGetModuleFromElement(solution))
            .ToHashSet();

          foreach (var node in Model.Enumerate())
          {
            var occurrence = node.DataValue as ProjectItemOccurrence;
            if (occurrence != null)
            {
              var project = occurrence.ProjectItem as IProject;
              if (project != null && modules.Contains(project))
              {
                SetCheckedState(node, false);
              }
            }
          }
        }
      });
    }

    /// <summary>
    /// Unlike UncheckDeletedItems, every project node is set to whether its project is among the
    /// selected modules. For example, with A selected, nodes A and B become checked and unchecked.
    /// Nodes that are not projects keep their state.
    /// </summary>
    public void CheckOnlySelected()
    {
      Shell.Instance.Locks.ExecuteOrQueueEx(Lifetime, "Uncheck items", () =>
      {
        using (ReadLockCookie.Create())
        {
          var solution = ToolboxDescriptor.Solution;
          var modules = ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes()
            .SelectNotNull(node => node.TryGetModuleFromElement(solution))
            .ToHashSet();

          foreach (var node in Model.Enumerate())
          {
            var occurrence = node.DataValue as ProjectItemOccurrence;
            if (occurrence != null)
            {
              var project = occurrence.ProjectItem as IProject;
              if (project != null)
              {
                SetCheckedState(node, modules.Contains(project));
              }
            }
          }
        }
      });
    }

    public ArchitectureToolboxDescriptor ToolboxDescriptor
    {
      get { return Controller as ArchitectureToolboxDescriptor; }
    }

    private void OnNodeStateChanged(object sender, NodeCheckedStateChangedEventArgs args)
    {
      if (myDontFireModel)
      {
        return;
      }

      myViewChangedEvent.FireIncomingDontProlongate();
    }

    protected override bool Navigate(TreeModelNode node, bool transferFocus,
      TabOptions options = TabOptions.Default)
    {
      using (ReadLockCookie.Create())
      {
        return base.Navigate(node, transferFocus, options);
      }
    }

    /// <summary>
    /// Keeps only checked occurrences whose item is an IProject; subclasses can override this to
    /// change the scope sent to the descriptor.
    /// </summary>
    protected virtual List<IProject> GetScope()
    {
      var checkedItems = GetCheckedItems();
      var toList = new List<IProject>();

      foreach (var item in checkedItems)
      {
        var occurrence = item as ProjectItemOccurrence;
        if (occurrence != null)
        {
          var project = occurrence.ProjectItem as IProject;
          if (project != null)
          {
            toList.Add(project);
          }
        }
      }

      return toList;
    }

    /// <summary>
    /// Results are produced lazily from the model, and comparing with true leaves out any node
    /// whose state is not exactly checked.
    /// </summary>
    public IEnumerable<IOccurrence> GetCheckedItems()
    {
        foreach (var node in Model.Enumerate())
        {
          if (node != null && node.DataValue is IOccurrence && GetCheckedState(node) == true)
          {
            yield return (IOccurrence) node.DataValue;
          }
        }
    }

    /// <summary>
    /// The predicate receives null for nodes whose value is not an IOccurrence. Because
    /// myDontFireModel stays clear, these changes can reach the descriptor.
    /// </summary>
    public void CheckItems(Predicate<IOccurrence> setChecked)
    {
      using (ReadLockCookie.Create())
      {
        foreach (var node in Model.Enumerate())
        {
          var chechedState = setChecked(node.DataValue as IOccurrence);
          SetCheckedState(node, chechedState);
        }
      }
    }

    public void CheckItemsViewOnly(Predicate<IOccurrence> setChecked)
    {
      // The cookie is taken before the read lock and released after it, so the flag covers every
      // SetCheckedState call in the loop.
      using (new DontChangeModelCookie(this))
      using (ReadLockCookie.Create())
      {
        foreach (var node in Model.Enumerate())
        {
          var chechedState = setChecked(node.DataValue as IOccurrence);
          SetCheckedState(node, chechedState);
        }
      }
    }

    /// <summary>
    /// Nested cookies are not counted: disposing any one of them clears the flag, even if an outer
    /// cookie is still in use.
    /// </summary>
    public class DontChangeModelCookie : IDisposable
    {
      private readonly ArchitectureToolBoxPanelWPF myOwner;

      public DontChangeModelCookie(ArchitectureToolBoxPanelWPF owner)
      {
        myOwner = owner;
        myOwner.myDontFireModel = true;
      }

      public void Dispose()
      {
        myOwner.myDontFireModel = false;
      }
    }
  }
}
