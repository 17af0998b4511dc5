/*
 * Renders the endpoints viewer tool window as a tree of endpoint providers, their PSI modules and
 * endpoint nodes, and keeps that tree current. A refresh runs each time the window becomes
 * visible. Solution changes that carry an endpoint tree change also trigger one, through a 300 ms
 * grouping event that commits all documents first. Each refresh builds a new model under a fresh
 * sequential lifetime and fills it in a read activity through FuncRun. FuncCompleted then hands
 * the model to the descriptor and restores focus to the node selected before. Picking a node that
 * holds a declared element opens that element in a preview tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.Threading;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  [View]
  public sealed class EndpointsViewerToolWindowContentView :
    ViewControl<EndpointsViewerToolWindowContent>
  {
    public EndpointsViewerToolWindowContentView() : base(Renderer.From<
      IUIApplication,
      IActionManager,
      IMainWindowPopupWindowContext,
      IShellLocks>(delegate(Lifetime lifetime,
                            EndpointsViewerToolWindowContent automation,
                            IUIApplication uiApplication,
                            IActionManager actionman,
                            IMainWindowPopupWindowContext mainWindowPopupWindowContext,
                            IShellLocks locks)
                       {
                         // The descriptor gets a preview callback, so picking a node in the tree
                         // reaches PreviewSelected.
                         var descriptor = new EndpointsViewerDescriptor(
                           locks,
                           automation.Solution,
                           uiApplication,
                           actionman,
                           node => PreviewSelected(locks, automation, mainWindowPopupWindowContext, lifetime, node)
                         );

                         // The descriptor has its own lifetime definition, so it is terminated
                         // explicitly when the view's lifetime ends.
                         lifetime.OnTermination(() => descriptor.LifetimeDefinition.Terminate());

                         // Each Next call terminates the previous refresh lifetime, so a new
                         // refresh interrupts one that is still running.
                         var sequentialLifetimes = new SequentialLifetimes(lifetime);

                         var myViewerPanel =
                           new EndpointsViewerPanel(lifetime, descriptor, uiApplication);

                         // These counters are shown through the descriptor and are reset whenever
                         // the window becomes visible again.
                         var refreshesCount = 0;
                         var caughtChangesCount = 0;
                         // This holds the last focused endpoint node, so focus can be restored
                         // after a refresh replaces the model.
                         IEndpointsTreeNode selectedNode = null;

                         // The focus handler is attached only while the window is visible; the
                         // bracket removes it when visibility ends.
                         automation.ToolWindowInstance.Visible.WhenTrue(lifetime, visibleLifetime =>
                         {
                           caughtChangesCount = 0;
                           refreshesCount = 0;
                           Refresh();
                           EventHandler focusedNodeChangedEventHandler = (sender, args) =>
                             locks.QueueReadLock(lifetime, "EndpointsViewer.OnFocusedNodeChanged", () =>
                             {
                               // Focusing a provider or module node sets this to null, because
                               // their values are not endpoint nodes.
                               selectedNode = myViewerPanel.SelectedNode?.DataValue as IEndpointsTreeNode;
                             });
                           visibleLifetime.Bracket(
                             () => myViewerPanel.FocusedNodeChanged += focusedNodeChangedEventHandler,
                             () => myViewerPanel.FocusedNodeChanged -= focusedNodeChangedEventHandler);
                         });

                         // Each relevant change fires this signal, and the grouping event turns
                         // signals close together in time into one commit-and-refresh run as an
                         // auto update.
                         var refreshSignal = new SimpleSignal("EndpointsViewer.RefreshSignal");
                         var refreshEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime,
                           "EndpointsViewer.RefreshGroupingEvent", TimeSpan.FromMilliseconds(300),
                           () => locks.QueueReadLock(lifetime, "EndpointsViewer.CommitAndRefresh", () =>
                             automation.PsiFiles.CommitAllDocumentsAsync(() => Refresh(
                               isAutoUpdate: true
                             ), null)));
                         refreshSignal.FlowInto(lifetime, refreshEvent.Incoming);

                         automation.ChangeManager.Changed.Advise(lifetime, cea =>
                         {
                           SignalOnAnyChange(cea, refreshSignal);
                         });

                         return myViewerPanel;

                         void SignalOnAnyChange(ChangeEventArgs changeEventArgs, ISimpleSignal signal)
                         {
                           // Only change maps that hold an EndpointsTreeChange count; any other
                           // solution change is ignored.
                           if (changeEventArgs.ChangeMap.GetChanges<EndpointsTreeChange>().Any())
                           {
                             Interlocked.Increment(ref caughtChangesCount);
                             signal.Fire();
                           }
                         }

                         // Visibility refreshes run synchronously through DoSynch, while auto
                         // updates start the activity through DoStart.
                         void Refresh(bool isAutoUpdate = false)
                         {
                           sequentialLifetimes.Next(lt =>
                           {
                             // The equality comparer matches nodes by module and path rather than
                             // by reference, so a node from an older model can still be found in
                             // this one.
                             var model = new TreeSimpleModel(new EndpointsViewerNodesEqualityComparer())
                             {
                               Comparer = EndpointsViewerNodesComparer.Instance
                             };
                             var modelUpdating = new InterruptableReadActivityThe(lt, locks)
                             {
                               FuncRun = () => FuncRun(automation, model),
                               FuncCompleted = () => FuncCompleted(model)
                             };
                             if (isAutoUpdate)
                               modelUpdating.DoStart();
                             else
                               modelUpdating.DoSynch();
                           });
                         }

                         // This runs after FuncRun has filled the model, in this order: update the
                         // counters, install the model, then restore focus.
                         void FuncCompleted(TreeSimpleModel model)
                         {
                           Interlocked.Increment(ref refreshesCount);
                           descriptor.UpdateCounters(refreshesCount, caughtChangesCount);
                           descriptor.SetModel(model);
                           if (selectedNode == null)
                             return;

                           // The lookup succeeds across models because of the equality comparer's
                           // module-and-path matching.
                           var nodes = descriptor.Model.GetNodes(selectedNode);
                           if (nodes.Count > 0) {
                             myViewerPanel.FocusOn(nodes.First(), false);
                             return;
                           }

                           // The earlier node is gone after the refresh, so the selection is
                           // cleared and focus moves to the first root.
                           selectedNode = null;
                           myViewerPanel.FocusOn(descriptor.Model.Roots.First(), false);
                         }
                       }
      ))
    {
    }

    /// <summary>
    /// Inserts every node in the subtree that has at least one endpoint directly under the module
    /// node and returns how many were inserted. For example, a node with no endpoints whose two
    /// children have one endpoint each returns 2, and both children end up under the module.
    /// </summary>
    private static int TreeNodeToModel(
      IEndpointsTreeNode endpointsTreeNode,
      TreeSimpleModel model,
      IPsiModule modelParent)
    {
      var count = 0;
      // Do not add inner nodes without endpoints at top level
      if (endpointsTreeNode.Endpoints.Count > 0) {
        count += 1;
        model.Insert(modelParent, endpointsTreeNode);
      }

      // Children are inserted under the same module parent, not under their own parent node, so
      // the tree is flattened.
      foreach (var childNode in endpointsTreeNode.Children) {
        count += TreeNodeToModel(childNode, model, modelParent);
      }

      return count;
    }

    /// <summary>
    /// Endpoint nodes are equal when they have the same PSI module and their full paths match
    /// ignoring case. Other objects use their own Equals, and objects of different runtime types
    /// are never equal.
    /// </summary>
    private class EndpointsViewerNodesEqualityComparer : IEqualityComparer<object>
    {
      public bool Equals(object x, object y)
      {
        return x == null && y == null ||
               x != null && y != null &&
               x.GetType() == y.GetType() &&
               (x is IEndpointsTreeNode nodeX && y is IEndpointsTreeNode nodeY
                  ? nodeX.PsiModule.Equals(nodeY.PsiModule) &&
                  nodeX.GetFullPath().Equals(nodeY.GetFullPath(), StringComparison.InvariantCultureIgnoreCase)
                  : x.Equals(y)
               );
      }

      public int GetHashCode(object obj)
      {
        // The hash ignores case in paths, as Equals does, so paths differing only in case hash
        // the same.
        return obj is IEndpointsTreeNode node ? node.PsiModule.GetHashCode() * 397 ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(node.GetFullPath()) : obj.GetHashCode();
      }
    }
    /// <summary>
    /// Puts nulls last, sorts modules by display name and endpoint nodes by full path, both with
    /// ordinal case-insensitive comparison; a single instance is shared.
    /// </summary>
    private class EndpointsViewerNodesComparer : IComparer<TreeModelNode>
    {
      private EndpointsViewerNodesComparer() { }

      public static readonly EndpointsViewerNodesComparer Instance = new EndpointsViewerNodesComparer();

      public int Compare(TreeModelNode x, TreeModelNode y)
      {
        if (x == null && y == null) {
          return 0;
        }
        if (x == null) {
          return 1;
        }
        if (y == null) {
          return -1;
        }

        var xDataValue = x.DataValue;
        var yDataValue = y.DataValue;
        if (xDataValue is IPsiModule xPsiModule && yDataValue is IPsiModule yPsiModule) {
          return string.Compare(xPsiModule.DisplayName, yPsiModule.DisplayName, StringComparison.OrdinalIgnoreCase);
        }

        if (xDataValue is IEndpointsTreeNode xNode && yDataValue is IEndpointsTreeNode yNode) {
          return string.Compare(xNode.GetFullPath(), yNode.GetFullPath(), StringComparison.OrdinalIgnoreCase);
        }

        // Provider pairs and pairs of different kinds compare as equal.
        return 0;
      }
    }

    /// <summary>
    /// Inserts each provider as a root, each of its modules beneath it, and the endpoint nodes
    /// under each module, then calls Update once at the end.
    /// </summary>
    private static void FuncRun(EndpointsViewerToolWindowContent automation, TreeSimpleModel model)
    {
      foreach (var provider in automation.Solution.GetComponents<IEndpointsProvider>())
      {
        // This throws when the activity is interrupted, for example when a newer refresh ends this
        // lifetime; it is checked once per provider.
        Interruption.Current.CheckAndThrow();
        model.Insert(null, provider);
        // Endpoint trees are read under the universal compilation context when no explicit context
        // is already set.
        using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
        {
          foreach (var rootsByModule in provider.GetEndpointsTreeRoots())
          {
            var moduleNode = rootsByModule.PsiModule;
            model.Insert(provider, moduleNode);
            var count = 0;
            foreach (var childNode in rootsByModule.Children) { count += TreeNodeToModel(childNode, model, moduleNode); }
            // A module is inserted before its children are counted, and it is removed again if
            // none of its nodes has an endpoint.
            if (count == 0) { model.Remove(moduleNode); }
          }
        }
      }

      model.Update();
    }

    /// <summary>
    /// Only nodes whose value is a declared element navigate. The navigation runs under a read lock
    /// and opens a preview tab from the main window popup context.
    /// </summary>
    private static void PreviewSelected(
      IShellLocks locks,
      EndpointsViewerToolWindowContent automation,
      IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      Lifetime lifetime,
      TreeModelNode node)
    {
      var dataValue = node?.DataValue;
      if (!(dataValue is IDeclaredElement declaredElement)) return;
      locks.ExecuteOrQueueReadLock(lifetime, "EndpointsViewer.NavigateFromPreview", () =>
      {
        using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet()) {
          automation.DeclaredElementNavigationService.Navigate(declaredElement, mainWindowPopupWindowContext.Source,
            true, null, TabOptions.PreviewTab);
        }
      });
    }
  }
}
