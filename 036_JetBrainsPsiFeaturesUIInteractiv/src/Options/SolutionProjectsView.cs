/*
 * Renders a checkable tree of the solution's projects for a SolutionProjectsViewModel and keeps
 * that model's SelectedProjects set in step with the check boxes. The tree is built once and
 * cached, and on creation every project whose Guid is already in the set is checked. Check changes
 * fire a grouping event with a 333 ms delay. Its handler clears the set, refills it from each
 * project node's checked state and raises SelectionChanged, so a quick run of clicks leads to one
 * rescan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeGrid;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.SolutionTree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.SrcView.Automation;
using TreeModelNode = JetBrains.Application.UI.TreeModels.TreeModelNode;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options
{
    [View(ViewKind.NonReactive)]
    public class SolutionProjectsView : ViewControl<SolutionProjectsViewModel>
    {
        /// <summary>
        /// Once built, the element is returned by every later render, whatever lifetime and model
        /// those calls pass.
        /// </summary>
        private UIElement myProjectView;
        protected override UIElement OnRenderView(Lifetime lifetime, SolutionProjectsViewModel automation)
        {
            if (myProjectView == null)
                ReentrancyGuard.Current.Execute("ProjectView", () =>
                    myProjectView = CreateProjectsView(lifetime, automation));
            return myProjectView;
        }

        /// <summary>
        /// Assigned in CreateProjectsView; RescanSelection uses it to drop fires queued while a
        /// rescan is already running.
        /// </summary>
        private GroupingEvent myRescanEvent;

        private UIElement CreateProjectsView(Lifetime lifetime, SolutionProjectsViewModel automation)
        {
            var uiApplication = Shell.Instance.GetComponent<IUIApplication>();

            var model = new SolutionProjectsModel(automation.Solution);
            var windowsHookManager = Shell.Instance.GetComponent<IWindowsHookManager>();
            var actionManager = Shell.Instance.GetComponent<IActionManager>();
            var controller = new SolutionProjectsViewDescriptor(automation.Solution, uiApplication, model, actionManager);
            // Ends the descriptor's own lifetime definition together with the render lifetime, so
            // the controller does not outlive the view.
            lifetime.AddAction(() => controller.LifetimeDefinition.Terminate());
            var treeGridActionsInvocator = new ReentrancyGuardedActionInvocator(ReentrancyGuard.Current);
            var projectView = new TreeGridPresentableView(lifetime, treeGridActionsInvocator, controller, uiApplication, actionManager, windowsHookManager)
            {
                Presenter = controller.Presenter,
                Model = model,
                IsCheckable = true,
                DefaultCheckedState = false
            };
            
            // The first pass maps each project Guid to its node and collects nodes to pre-check;
            // if a Guid occurs on two nodes, the later node wins the map entry.
            var modelNodesToCheck = new List<TreeModelNode>();
            var nodesWithProject = new Dictionary<Guid, TreeModelNode>();
            foreach (var treeModelNode in TreeModelIteratorHelper.Enumerate(model))
            {
                if (treeModelNode.DataValue is IProject project)
                {
                    nodesWithProject[project.Guid] = treeModelNode;
                    if (automation.SelectedProjects.Contains(project.Guid))
                        modelNodesToCheck.Add(treeModelNode);
                }
            }

            // Checking happens after enumeration ends, so the model is not iterated while its
            // nodes are being changed.
            foreach (var treeModelNode in modelNodesToCheck)
            {
                projectView.SetCheckedState(treeModelNode, true);
            }
            var locks = Shell.Instance.GetComponent<IShellLocks>();
            void RescanSelection()
            {
                // Cancelling first means a fire still pending from the same burst does not start a
                // second rescan.
                myRescanEvent.CancelIncoming();
                automation.SelectedProjects.Clear();
                foreach (var projectNode in nodesWithProject)
                {
                    var state = projectView.GetCheckedState(projectNode.Value);
                    // A null (undetermined) state counts as unchecked, as does false, so only
                    // explicitly checked projects are added.
                    if(state.HasValue && state.Value)
                        automation.SelectedProjects.Add(projectNode.Key);
                }
                automation.RaiseSelectionChanged();
            }
            myRescanEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime, "Rescan", TimeSpan.FromMilliseconds(333), RescanSelection);
            // Each toggle only fires the event, so checking five nodes quickly produces one
            // rebuild of the set, not five.
            projectView.CheckedStateChanged += (o, e) =>
            {
                myRescanEvent.FireIncoming();
            };

            return projectView;
        }

    }
}
