/*
 * Turns the architecture toolbox tree into a checkable list of projects and keeps its check marks
 * in step with the architecture diagram in both directions. When the user ticks or unticks nodes,
 * a grouped event fires after a 50 ms window and ViewStateChanged pushes the checked projects to
 * ToolboxDescriptor.CheckProjects. When the descriptor's checked projects change,
 * CheckItemsViewOnly redraws the ticks while myDontFireModel is set, so that the change is not
 * sent back as a new scope. The panel also exposes selected nodes as project model elements,
 * unchecks nodes when the diagram deletes items, and maps Ctrl+Z and Ctrl+Y to the graph's undo
 * and redo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.DataContext;
using JetBrains.Threading;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.Application.Threading;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.ControlsWPF;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox
{
    public class ArchitectureToolBoxPanelWPF : TreeGridBrowserPanel
    {
        /// <summary>
        /// Sets myDontFireModel while it is alive, so check changes made inside a using block reach
        /// the view but not the descriptor. Dispose sets the flag to false whatever its earlier
        /// value was.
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

        /// <summary>
        /// Grouped event that runs ViewStateChanged once after a burst of check changes, not once
        /// per changed node.
        /// </summary>
        private readonly GroupingEvent myViewChangedEvent;
        private bool myDontFireModel = false;
        
        public ArchitectureToolBoxPanelWPF([NotNull] TreeModelBrowserDescriptor descriptor, Lifetime lifetime, IUIApplication environment, IActionBarManager actionBarManager) :
            base(lifetime, descriptor, environment, actionBarManager, Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Shell.Instance.GetComponent<IActionsAvailabilityService>())
        {
            IsCheckable = true;
            DefaultCheckedState = false;
            // Every check change goes through OnNodeStateChanged, which is the only path that
            // starts a push from the view to the descriptor.
            CheckedStateChanged += OnNodeStateChanged;
           
            // Adding rule which allows applying Architecture diagram to selected elements inside Architecture explorer
            this.PushHandler(lifetime, GetDataRulesEventArgs.GetDataRulesEvent, (sender, args) =>
            {
                args.DataRules.AddRule("ProjectModelElementFromArchOccurrence", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, GetProjectModelElement);
            }, state: false);

            this.PushHandler(lifetime, Keyboard.KeyUpEvent, KeyEventHandler, state: false);
            
            // A 50 ms window means that ticking several nodes in quick succession ends in a single
            // CheckProjects call carrying the final set.
            myViewChangedEvent = Shell.Instance.Locks.GroupingEvents[Rgc.Invisible].CreateEvent(lifetime, "ViewChanged", TimeSpan.FromMilliseconds(50), ViewStateChanged);
            
            // ToolboxDescriptor is an "as" cast of Controller, so it is null when the controller
            // is some other type. In that case the panel does not follow descriptor changes or
            // deletions.
            if (ToolboxDescriptor != null)
            {
                ToolboxDescriptor.CheckedProjectsChange.Advise(lifetime, projects =>
                {

                    using (ReadLockCookie.Create())
                    {
                        // The predicate returns true only for project occurrences whose project is
                        // in the new set. For example, with projects {A, B}, nodes for A and B
                        // become checked, and C, folders and non-occurrence nodes (null after the
                        // cast) become unchecked.
                        CheckItemsViewOnly(occurence =>
                        {
                            var projectItemOccurence = occurence as ProjectItemOccurrence;
                            if (projectItemOccurence == null)
                                return false;
                            var project = projectItemOccurence.ProjectItem as IProject;
                            if (project == null)
                                return false;
                            return projects.Contains(project);
                        });
                    }
                });

                ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.ItemDeletedSignal.Advise(lifetime, UncheckDeletedItems);
            }
         
        }

        void KeyEventHandler(object sender, KeyEventArgs keyEventArgs)
        {
            // The test is a bitwise check for Control, so combinations such as Ctrl+Shift+Z also
            // undo.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (keyEventArgs.Key == Key.Y) 
                    ToolboxDescriptor.GraphDescriptor.Redo();
                if (keyEventArgs.Key == Key.Z) 
                    ToolboxDescriptor.GraphDescriptor.Undo();
            }           
        }

        void ViewStateChanged()
        {
            // Scope is changed by the architecture in graph change, so we should not propagate it back.
            if (myDontFireModel)
                return;   

            using (ReadLockCookie.Create())
                ToolboxDescriptor.CheckProjects(GetScope(), false);
        }

        /// <summary>
        /// Data rule callback for PROJECT_MODEL_ELEMENTS. It collects the project items behind the
        /// selected tree nodes and skips nodes that are not ProjectItemOccurrence.
        /// </summary>
        IProjectModelElement[] GetProjectModelElement([NotNull] IDataContext context)
        {
            var result = new LocalList<IProjectModelElement>();
            var nodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
            if (nodes == null)
                return null;

            foreach (var treeModelNode in nodes)
            {
                var occurrence = treeModelNode.DataValue as ProjectItemOccurrence;
                var projectModelElement = occurrence?.ProjectItem;
                if (projectModelElement != null)
                    result.Add(projectModelElement);            
            }

            // Returns null rather than an empty array, so a selection with no project items yields
            // no data for the rule. Two selected project nodes yield a two-element array.
            return !result.IsEmpty() ? result.ResultingList().ToArray() : null;
        }

        void UncheckDeletedItems([NotNull] ICollection<IDiagramGraphElement> diagramGraphElements)
        {
            // The work is deferred through the shell lock scheduler and tied to the panel's
            // Lifetime, then runs under a read lock, because it reads the solution and project
            // model.
            Shell.Instance.Locks.ExecuteOrQueueEx(Lifetime, "Uncheck items", () =>
            {
                using (ReadLockCookie.Create())
                {
                    var solution = ToolboxDescriptor.Solution;
                    // Maps each leaf node that the wrapper reports as selected to its module in
                    // the solution and drops nodes with no module. The resulting hash set gives
                    // constant-time lookups in the loop.
                    var projects =
                        ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes()
                            .SelectNotNull(node => node.TryGetModuleFromElement(solution)).ToJetHashSet();

                    foreach (var treeModelNode in Model.Enumerate(null))
                    {
                        var occurrence = treeModelNode.DataValue as ProjectItemOccurrence;
                        if (occurrence == null)
                            continue;
                        var project = occurrence.ProjectItem as IProject;
                        if (project == null)
                            continue;
                        // Unchecks every project node whose project is in that set. Other nodes
                        // keep their state. Because myDontFireModel is not set here, each change
                        // also flows back to the descriptor through the grouped event.
                        if (projects.Contains(project))
                            SetCheckedState(treeModelNode, false);
                    }
                }
            });
        }

        /// <summary>
        /// Makes the tree's ticks match the projects behind the selected diagram leaves. If those
        /// leaves map to A and B, nodes A and B become checked and C becomes unchecked. Nodes that
        /// are not projects are left untouched.
        /// </summary>
        public void CheckOnlySelected()
        {
            Shell.Instance.Locks.ExecuteOrQueueEx(Lifetime, "Uncheck items", () =>
            {
                using (ReadLockCookie.Create())
                {
                    var solution = ToolboxDescriptor.Solution;
                    var projects =
                        ToolboxDescriptor.GraphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes()
                            .SelectNotNull(node => node.TryGetModuleFromElement(solution)).ToJetHashSet();

                    foreach (var treeModelNode in Model.Enumerate(null))
                    {
                        var occurrence = treeModelNode.DataValue as ProjectItemOccurrence;
                        if (occurrence == null) continue;
                        var project = occurrence.ProjectItem as IProject;
                        if (project == null) continue;
                        
                        if (!projects.Contains(project))
                            SetCheckedState(treeModelNode, false);
                        else
                            SetCheckedState(treeModelNode, true);
                    }
                }
            });
        }

        public ArchitectureToolboxDescriptor ToolboxDescriptor => Controller as ArchitectureToolboxDescriptor;

        private void OnNodeStateChanged(object sender, NodeCheckedStateChangedEventArgs args)
        {
            if (myDontFireModel)
                return;
            
            myViewChangedEvent.FireIncomingDontProlongate();
        }

        /// <summary>
        /// Runs the base navigation under a read lock, because opening a node reads the project
        /// model.
        /// </summary>
        protected override bool Navigate(TreeModelNode node, bool transferFocus, TabOptions options = TabOptions.ActivateOpenedTabAndOpenNewIfDifferent)
        {
            using (ReadLockCookie.Create())
            {
                return base.Navigate(node, transferFocus, options);
            }
        }

        /// <summary>
        /// Builds the list sent to CheckProjects: one IProject for each checked project occurrence,
        /// in tree order. Checked occurrences of other kinds are ignored.
        /// </summary>
        protected virtual List<IProject> GetScope()
        {
            var items = GetCheckedItems();
            var result = new List<IProject>();
            foreach (var item in items)
            {
                var projectOccurrence = item as ProjectItemOccurrence;
                if (projectOccurrence != null)
                {
                    var project = projectOccurrence.ProjectItem as IProject;
                    if (project != null)
                        result.Add(project);
                }
            }
            return result;
        }

        /// <summary>
        /// Lazy sequence that walks the whole model on each enumeration. It yields only nodes that
        /// carry an IOccurrence and whose checked state equals true.
        /// </summary>
        public IEnumerable<IOccurrence> GetCheckedItems()
        {
            foreach (var treeNode in Model.Enumerate(null))
            {
                if (treeNode != null && treeNode.DataValue is IOccurrence)
                {
                    var checkedState = GetCheckedState(treeNode);
                    if (checkedState == true)
                        yield return (IOccurrence) treeNode.DataValue;
                }
            }
        }

        /// <summary>
        /// Applies the predicate to every node, and passes null when a node's data is not an
        /// IOccurrence, so the predicate must accept null. These changes do propagate to the
        /// descriptor.
        /// </summary>
        public void CheckItems(Predicate<IOccurrence> setChecked)
        {
            using (ReadLockCookie.Create())
            {
                foreach (var node in Model.Enumerate(null))
                {
                    var check = setChecked(node.DataValue as IOccurrence);
                    SetCheckedState(node, check);
                }
            }
        }

        /// <summary>
        /// Same walk as CheckItems, but inside DontChangeModelCookie, so only the view changes.
        /// Used when the descriptor is the source of the change.
        /// </summary>
        public void CheckItemsViewOnly(Predicate<IOccurrence> setChecked)
        {
            using (new DontChangeModelCookie(this))
            using (ReadLockCookie.Create())
            {
                foreach (var node in Model.Enumerate(null))
                {
                    var check = setChecked(node.DataValue as IOccurrence);
                    SetCheckedState(node, check);
                }
            }
        }
    }
}
