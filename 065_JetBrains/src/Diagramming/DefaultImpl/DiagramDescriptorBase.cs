/*
 * Connects a diagram's graph wrapper to the host's data context, toolbar and undo machinery, and
 * carries out show-only filtering of the graph. The constructor ties everything to one lifetime:
 * it forwards the wrapper's undo and redo events, publishes the selection and a popup anchor as
 * data rules, and embeds an action bar. ShowOnlyThese wraps the removal of unwanted nodes in a
 * RemoveNodesAction and pushes it through UndoHelper, which runs Do or Undo under a queued read
 * lock. Each of those edits the view model first and then updates the wrapper's graph from a
 * GraphDiff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.Wrapper;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.DefaultImpl
{
  /// <summary>
  /// Base implementation of IDiagramDescriptor
  /// </summary>
  public class DiagramDescriptorBase : IDiagramDescriptor
  {
    private readonly JalsaTroGraphWrapperBase myJalsaTroWrapper;
    private readonly LifetimeDefinition myLifetimeDefinition;
    private readonly UndoHelper myUndoHelper;
    private readonly IActionBarManager myActionBarManager;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// Data key that exposes the graph's current selection to actions; its value is built on
    /// request by GetJalsaTroModelItems through the rule registered in the constructor.
    /// </summary>
    public static readonly DataConstant<IEnumerable<zaldaNia.Canvas.Model.IModelItem>>
      JalsaTroModelItems = new DataConstant<IEnumerable<zaldaNia.Canvas.Model.IModelItem>>("JalsaTroModelItems");


    protected DiagramDescriptorBase(JalsaTroGraphWrapperBase wrapper, IActionManager actionManager,
      LifetimeDefinition lifetimeDefinition, IActionBarManager actionBarManager, IShellLocks locks)
    {
      myLifetimeDefinition = lifetimeDefinition;
      myActionBarManager = actionBarManager;
      myLocks = locks;

      myJalsaTroWrapper = wrapper;

      // The stored definition is replaced by the result of EnsureEverTerminated_FreeThreaded, and
      // DescriptorLifetime, the undo helper and every subscription below use that result.
      myLifetimeDefinition = lifetimeDefinition.EnsureEverTerminated_FreeThreaded("ArchitectureGraphDescriptor");
      myUndoHelper = new UndoHelper(DescriptorLifetime, myLocks);

      var lt = myLifetimeDefinition.Lifetime;

      // Without a graph control, the undo and redo events are not forwarded, and no data rules or
      // action bar are set up.
      if (JalsaTroWrapper.GraphControl != null)
      {
        // Both subscriptions end with the descriptor lifetime, so events fired after it terminates
        // no longer reach Undo or Redo.
        JalsaTroWrapper.RedoEvent.Outgoing.Advise(lt, _ => Redo());
        JalsaTroWrapper.UndoEvent.Outgoing.Advise(lt, _ => Undo());

        JalsaTroWrapper.GraphControl.PushHandler(lt, GetDataRulesEventArgs.GetDataRulesEvent,
          new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) =>
          {
            DataRules.AddRule(args.DataRules, "JalsaTroModelItemsFromGraph",
              JalsaTroModelItems,
              GetJalsaTroModelItems
            );
          })
        );

        JalsaTroWrapper.GraphControl.PushHandler(lt, GetDataRulesEventArgs.GetDataRulesEvent,
          new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) =>
          {
            // The popup anchor is recomputed from the selection each time the rule is queried.
            DataRules.AddRule(args.DataRules, "PopupWindowContextSourceFromGraph",
              UIDataConstants.PopupWindowContextSource,
              context => GetPopupContextFrom(actionManager)
            );
          })
        );

        InitActionBar();
      }
    }

    /// <summary>
    /// Subclasses may return another group id; returning null makes InitActionBar skip the toolbar
    /// entirely.
    /// </summary>
    protected virtual string GetActionGroupName()
    {
      return "BaseDiagramToolbar";
    }

    //Undo and Redo functionality for graph diagram
    public UndoHelper UndoHelper => myUndoHelper;

    public Control JalsaTroControl => JalsaTroWrapper.WindowControl;

    public Lifetime DescriptorLifetime => myLifetimeDefinition.Lifetime;

    public void Undo()
    {
      // The undo runs inside ExecuteOrQueueReadLock on the descriptor lifetime, so it may happen
      // after this method returns.
      myLocks.ExecuteOrQueueReadLock(myLifetimeDefinition.Lifetime, "UndoDiagrams", () => { myUndoHelper.Undo(); });
    }

    public void Redo()
    {
      myLocks.ExecuteOrQueueReadLock(myLifetimeDefinition.Lifetime, "RedoDiagrams", () => { myUndoHelper.Redo(); });
    }

    public JalsaTroGraphWrapperBase JalsaTroWrapper
    {
      get { return myJalsaTroWrapper; }
    }

    public void RefreshLayout()
    {
      myJalsaTroWrapper.RefreshLayoutAll();
    }

    protected virtual void InitActionBar()
    {
      // The bar is added only if the wrapper's window control contains a StackPanel; the one
      // FindDescendant returns receives it.
      var parent = JalsaTroControl.FindDescendant<StackPanel>();
      if (parent != null)
      {
        var actionGroupName = GetActionGroupName();
        if (actionGroupName == null)
          return;

        var actionBar = myActionBarManager.CreateActionBarForAvalonControl(DescriptorLifetime, actionGroupName, JalsaTroControl);
        parent.AddChild(actionBar);
      }
    }

    /// <summary>
    /// Copies the selection into a new list, so the data context gets a snapshot rather than the
    /// live selection.
    /// </summary>
    private IEnumerable<zaldaNia.Canvas.Model.IModelItem> GetJalsaTroModelItems(IDataContext arg)
    {
      var selectedNodes = JalsaTroWrapper.Selection;
      var list = new List<zaldaNia.Canvas.Model.IModelItem>();
      foreach (var node in selectedNodes)
      {
        list.Add(node);
      }

      return list;
    }

    /// <summary>
    /// Adds the target of each outgoing edge that passes filterFunc and skips null targets. It goes
    /// one level deep only, because the loop iterates a copy taken before any additions. Example:
    /// starting from {A} with edges A→B and B→C gives {A, B}, and C is not added.
    /// </summary>
    protected static void AddReferencedSet(JetHashSet<IDiagramGraphNode> initialSet, Func<IDiagramGraphEdge, bool> filterFunc)
    {
      var initializedNodeCount = new List<IDiagramGraphNode>(initialSet); //Clone set because we will change the enumerable set.
      foreach (var node in initializedNodeCount)
      {
        var outcoming = node.Outcoming;
        foreach (var edge in outcoming)
        {
          if (filterFunc(edge))
          {
            var target = edge.Target;
            if (target != null)
              initialSet.Add(target);
          }
        }
      }
    }

    /// <summary>
    /// Mirror of AddReferencedSet over incoming edges: adds the source of each passing edge, also
    /// one level deep.
    /// </summary>
    protected static void AddDependentSet(JetHashSet<IDiagramGraphNode> initialSet, Func<IDiagramGraphEdge, bool> filterFunc)
    {
      var initializedNodeCount = new List<IDiagramGraphNode>(initialSet); //Clone set because we will change the enumerable set.
      foreach (var node in initializedNodeCount)
      {
        var incoming = node.Incoming;
        foreach (var edge in incoming)
        {
          if (filterFunc(edge))
          {
            var source = edge.Source;
            initialSet.Add(source);
          }
        }
      }
    }

    public virtual void ShowOnlyThisAndReferenced(ICollection<IDiagramGraphNode> targetNodes)
    {
      //Show only this node and the nodes that are referenced from them
      var initialSet =
        (EnumerableExJet.ToJetHashSet(targetNodes));

      // The filter accepts every edge, so any edge kind counts as a reference.
      AddReferencedSet(initialSet, edge => true); // response all edges 

      ShowOnlyThese(initialSet);
    }

    /// <summary>
    /// Keeps the target nodes plus the direct sources of their incoming edges, then removes
    /// everything else through ShowOnlyThese.
    /// </summary>
    public virtual void ShowOnlyThisAndDependent(ICollection<IDiagramGraphNode> targetNodes)
    {
      var initialSet =
        (EnumerableExJet.ToJetHashSet(targetNodes));

      AddDependentSet(initialSet, edge => true); // response all edges 

      ShowOnlyThese(initialSet);
    }

    /// <summary>
    /// Show only the nodes given. Remove all other nodes from diagram.
    /// </summary>
    /// <param name="targetNodes"></param>
    public virtual void ShowOnlyThese(ICollection<IDiagramGraphNode> targetNodes)
    {
      // Only non-group nodes returned by the recursive nesting walk are kept, so group nodes fall
      // into the complement computed below.
      var leafNodes = GetOnlylLeafAndAllNested(targetNodes);

      // Complement set. The nodes to be removed from the diagram
      var rootNodes = JalsaTroWrapper.ViewModelGraph.Nodes.Except(leafNodes).ToList();

      var nodeAndChildren = GraphUtils.GetRelatedElements(rootNodes);
      // Pushing the action clears any redo history, and the removal itself runs through
      // UndoHelper's queued read lock.
      var removeNodes = new RemoveNodesAction(nodeAndChildren, this);
      UndoHelper.DoActionAndPush(removeNodes);
    }

    /// <summary>
    /// Uses the first selected item that yields a point. A node anchors at (X, Y + Height) and an
    /// edge at its source port location. Example: a node at X=10, Y=20 with Height=30 gives (10,
    /// 50).
    /// </summary>
    private PopupWindowContextSource GetPopupContextFrom(IActionManager actionManager)
    {
      var selectedElements = JalsaTroWrapper.Selection;
      PointD? elementPoint = null;
      foreach (var modelItem in selectedElements)
      {
        if (modelItem is INode node)
        {
          elementPoint = new PointD(node.Layout.X, node.Layout.Y + node.Layout.Height);
        }

        if (modelItem is IEdge edge)
        {
          elementPoint = new PointD(edge.SourcePort.Location);
        }

        if (elementPoint.HasValue)
          break;
      }

      // The rule gets no popup context when the selection contains no node or edge.
      if (!elementPoint.HasValue)
        return null;

      return new PopupWindowContextSource((lifetime) => new JalsaTroToolWindowPopupContext(JalsaTroWrapper.GraphControl, lifetime, actionManager, elementPoint.Value));
    }

    public ICollection<IDiagramGraphNode> GetAllLeafElementsUnderSelection()
    {
      // Only selected nodes whose Tag is an IDiagramGraphNode count; edges and untagged nodes are
      // dropped before the nesting expansion.
      var selectedItems = JalsaTroWrapper.Selection.OfType<INode>().SelectNotNull((node) =>
      {
        return node.Tag as IDiagramGraphNode;
      });
      return GetOnlylLeafAndAllNested(selectedItems);
    }

    public virtual ICollection<IDiagramGraphNode> GetOnlylLeafAndAllNested(IEnumerable<IDiagramGraphNode> selectedItems)
    {
      // A hash set, so a node reached through several selected items appears once.
      var sourceVertices = new JetHashSet<IDiagramGraphNode>();

      foreach (var node in selectedItems)
      {
        var nested = JalsaTroWrapper.GetNestedItemsRecursive(node);
        foreach (var item in nested)
        {
          if (!(item is IDiagramGroupNode))
          {
            sourceVertices.Add(item);
          }
        }
      }

      return sourceVertices;
    }

    /// <summary>
    /// Adds each element that is not yet in the view model graph, records it in the diff, and then
    /// updates the wrapper's graph with only those new elements.
    /// </summary>
    internal void AddElementsInternal(ICollection<IDiagramGraphElement> itemsToAdd)
    {
      var diff = new GraphDiff();
      var currentElements = GraphUtils.Elements(JalsaTroWrapper.ViewModelGraph)
        .ToJetHashSet();
      foreach (var element in itemsToAdd)
      {
        // Add returns false for an element already present or repeated in itemsToAdd, so that
        // element is left out of both the graph and the diff.
        if (!currentElements.Add(element))
          continue;

        diff.NewElements.Add(element);
        JalsaTroWrapper.ViewModelGraph.AddElement(element);
      }

      // The jalsaTro graph is rebuilt from the diff under a read lock, after the view model has
      // already been changed.
      using (TryReadLockCookie.Create(NullProgressIndicator.Instance, myLocks))
      {
        JalsaTroWrapper.UpdateJalsaTroGraph(diff);
      }
    }

    /// <summary>
    /// Removes only elements currently in the view model graph; absent ones are skipped and left
    /// out of the diff sent to the wrapper.
    /// </summary>
    internal void RemoveElementsInternal(ICollection<IDiagramGraphElement> diagramGraphElements)
    {
      var diff = new GraphDiff();
      var currentElements = GraphUtils.Elements(JalsaTroWrapper.ViewModelGraph)
        .ToJetHashSet();
      foreach (var element in diagramGraphElements)
      {
        if (!currentElements.Contains(element))
          continue;

        diff.ElementsToRemove.Add(element);
        JalsaTroWrapper.ViewModelGraph.RemoveElement(element);
      }

      using (TryReadLockCookie.Create(NullProgressIndicator.Instance, myLocks))
      {
        JalsaTroWrapper.UpdateJalsaTroGraph(diff);
      }
    }

    /// <summary>
    /// Finds the graph node whose Tag equals graphNode and does nothing if none matches. Otherwise
    /// it queues a recenter on that node's layout with zoom 0.5, to run after 200 ms on the
    /// descriptor lifetime.
    /// </summary>
    public void Navigate(IDiagramGraphNode graphNode)
    {
      var node = JalsaTroWrapper.GraphControl.Graph.Nodes.Where(yNode =>
      {
        if (!(yNode.Tag is IDiagramGraphNode yNodeGraphNode))
          return false;

        return graphNode.Equals(yNodeGraphNode);
      }).FirstOrDefault();

      if (node == null)
        return;

      myLocks.QueueAt(DescriptorLifetime, "Navigate to node", TimeSpan.FromMilliseconds(200), () =>
      {
        JalsaTroWrapper.GraphControl.Center = node.Layout.ToPoint();
        JalsaTroWrapper.GraphControl.Zoom = 0.5d;
      });
    }
  }

  /// <summary>
  /// Action for diagram graph. Implements do and undo operation.
  /// </summary>
  public class RemoveNodesAction : IGraphAction
  {
    /// <summary>
    /// Stores the collection it was given, so Undo adds back exactly the elements Do removed.
    /// </summary>
    private readonly ICollection<IDiagramGraphElement> myItemsToDelete;
    private readonly DiagramDescriptorBase myDiagramDescriptorBase;

    public RemoveNodesAction(ICollection<IDiagramGraphElement> itemsToDelete, DiagramDescriptorBase diagramDescriptorBase)
    {
      myItemsToDelete = itemsToDelete;
      myDiagramDescriptorBase = diagramDescriptorBase;
    }

    /// <summary>
    /// Removes the elements, then refreshes all layouts; Undo reverses this by adding the same
    /// elements back and refreshing again.
    /// </summary>
    public void Do()
    {
      myDiagramDescriptorBase.RemoveElementsInternal(myItemsToDelete);
      myDiagramDescriptorBase.RefreshLayout();
    }

    public void Undo()
    {
      myDiagramDescriptorBase.AddElementsInternal(myItemsToDelete);
      myDiagramDescriptorBase.RefreshLayout();
    }
  }


  /// <summary>
  /// Keep track of two stack to for undo and redo operation.
  /// </summary>
  public class UndoHelper
  {
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// The most recent action sits on top; CanUndo and CanRedo read these stacks' counts.
    /// </summary>
    readonly Stack<IGraphAction> myUndoStack = new Stack<IGraphAction>();
    readonly Stack<IGraphAction> myRedoStack = new Stack<IGraphAction>();

    public UndoHelper(Lifetime lifetime, IShellLocks locks)
    {
      myLifetime = lifetime;
      myLocks = locks;
    }

    public bool CanUndo => myUndoStack.Count > 0;

    public bool CanRedo => myRedoStack.Count > 0;

    /// <summary>
    /// Pushes the action before running it and clears the redo stack, so a new edit discards redo
    /// history. Do runs inside ExecuteOrQueueReadLock, so the stacks can change before the graph
    /// does.
    /// </summary>
    public void DoActionAndPush(IGraphAction action)
    {
      myUndoStack.Push(action);
      myRedoStack.Clear();

      myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => { action.Do(); });
    }

    /// <summary>
    /// Moves the top action onto the redo stack and runs its Undo under the queued read lock; an
    /// empty stack makes this a no-op.
    /// </summary>
    public void Undo()
    {
      if (myUndoStack.Count == 0)
        return;

      var action = myUndoStack.Pop();

      myRedoStack.Push(action);

      myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => { action.Undo(); });
    }

    /// <summary>
    /// Reverse of Undo: pops from the redo stack, pushes the action back onto the undo stack and
    /// runs Do again.
    /// </summary>
    public void Redo()
    {
      if (myRedoStack.Count == 0)
        return;

      var action = myRedoStack.Pop();
      myUndoStack.Push(action);

      myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => { action.Do(); });
    }

    /// <summary>
    /// Empties both histories, after which CanUndo and CanRedo both return false.
    /// </summary>
    public void ClearStack()
    {
      myRedoStack.Clear();
      myUndoStack.Clear();
    }
  }
}
