/*
 * Ties a wrapped jalsaTro graph view to a lifetime, an undo helper and an action bar, and offers
 * the diagram operations: undo and redo, limiting which nodes stay visible, adding and removing
 * elements, and navigating to a node. The constructor wires undo and redo events, data rules for
 * the selection and popup context, and the action bar, but only when the wrapper has a graph
 * control. Filtering grows a node set along edges, expands it to leaf nodes, and removes every
 * other node through an undoable action. Element changes go to the view-model graph first, then
 * reach the jalsaTro graph as a diff under a read lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.Wrapper;
using JetBrains.Threading;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Extensions;
using JetBrains.UI.Utils;
using JetBrains.Util;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;

namespace JetBrains.Diagramming.DefaultImpl
{
  public class DiagramDescriptorBase : IDiagramDescriptor
  {
    /// <summary>
    /// Data-context key under which the graph control exposes a copy of the current selection.
    /// </summary>
    public static readonly DataConstant<IEnumerable<IModelItem>> JalsaTroModelItems = new DataConstant<IEnumerable<IModelItem>>("JalsaTroModelItems");
    private readonly JalsaTroGraphWrapperBase myJalsaTroWrapper;
    private readonly LifetimeDefinition myLifetimeDefinition;
    private readonly IActionBarManager myActionBarManager;
    private readonly IShellLocks myLocks;
    private readonly UndoHelper myUndoHelper;

    protected DiagramDescriptorBase([NotNull] JalsaTroGraphWrapperBase wrapper, [NotNull] IActionManager actionManager, LifetimeDefinition lifetimeDefinition,
      IActionBarManager actionBarManager, IShellLocks locks)
    {
      myLifetimeDefinition = lifetimeDefinition;
      myActionBarManager = actionBarManager;
      myLocks = locks;

      myJalsaTroWrapper = wrapper;

      // The stored definition is replaced here, and every lifetime used below, including the undo
      // helper's, comes from this result.
      myLifetimeDefinition = lifetimeDefinition.EnsureEverTerminated_FreeThreaded("ArchitectureGraphDescriptor");
      // Must follow the reassignment above, because DescriptorLifetime reads the field.
      myUndoHelper = new UndoHelper(DescriptorLifetime, myLocks);

      var lifetime = myLifetimeDefinition.Lifetime;
      // Without a graph control the descriptor still exists, but gets no undo and redo wiring,
      // data rules or action bar.
      if (JalsaTroWrapper.GraphControl != null)
      {
        // Like every subscription below, undo and redo are bound to the wrapped lifetime.
        JalsaTroWrapper.RedoEvent.Outgoing.Advise(lifetime, Redo);
        JalsaTroWrapper.UndoEvent.Outgoing.Advise(lifetime, Undo);

        // The rule calls GetJalsaTroModelItems at each request, so it always reflects the
        // selection at that moment.
        JalsaTroWrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
          (sender, args) =>
          {
            args.DataRules.AddRule("JalsaTroModelItemsFromGraph", JalsaTroModelItems, GetJalsaTroModelItems);
          });
        JalsaTroWrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
          (sender, args) =>
          {
            // A popup context is rebuilt from the selection at each request and may be null.
            args.DataRules.AddRule("PopupWindowContextSourceFromGraph", UIDataConstants.PopupWindowContextSource,
              context => GetPopupContextFrom(actionManager));
          });
        // As a virtual call made in the constructor, an override runs before a derived class's
        // constructor body.
        InitActionBar();
      }
    }

    /// <summary>
    /// An override that returns null makes InitActionBar add no action bar.
    /// </summary>
    protected virtual string GetActionGroupName()
    {
      return "BaseDiagramToolbar";
    }

    public UndoHelper UndoHelper
    {
      get
      {
        return myUndoHelper;
      }
    }

    public System.Windows.Controls.Control JalsaTroControl
    {
      get
      {
        return JalsaTroWrapper.WindowControl;
      }
    }

    public Lifetime DescriptorLifetime
    {
      get
      {
        return myLifetimeDefinition.Lifetime;
      }
    }

    /// <summary>
    /// The undo runs under a read lock, either now or queued, and is tied to the descriptor
    /// lifetime.
    /// </summary>
    public void Undo()
    {
      myLocks.ExecuteOrQueueReadLock(myLifetimeDefinition.Lifetime, "UndoDiagrams", () => myUndoHelper.Undo());
    }

    public void Redo()
    {
      myLocks.ExecuteOrQueueReadLock(myLifetimeDefinition.Lifetime, "RedoDiagrams", () => myUndoHelper.Redo());
    }

    public JalsaTroGraphWrapperBase JalsaTroWrapper
    {
      get
      {
        return myJalsaTroWrapper;
      }
    }

    public void RefreshLayout()
    {
      myJalsaTroWrapper.RefreshLayoutAll();
    }

    /// <summary>
    /// Adds the action bar as a child of a StackPanel found in the window control's visual tree;
    /// with no StackPanel or a null group name, nothing is added.
    /// </summary>
    protected virtual void InitActionBar()
    {
      var visualTreeRootControl = JalsaTroControl.FindDescendant<StackPanel>();
      if (visualTreeRootControl == null)
      {
        return;
      }

      var actionBarGroupName = GetActionGroupName();
      if (actionBarGroupName == null)
      {
        return;
      }

      var actionBar = myActionBarManager.CreateActionBarForAvalonControl(DescriptorLifetime, actionBarGroupName, JalsaTroControl);
      visualTreeRootControl.AddChild(actionBar);
    }

    /// <summary>
    /// Returns a new list copied from the selection when the data is requested.
    /// </summary>
    private IEnumerable<IModelItem> GetJalsaTroModelItems(IDataContext arg)
    {
      var graph = JalsaTroWrapper.Selection;
      var viewIModelItems = new List<IModelItem>();
      foreach (var viewIModelItem in graph)
      {
        viewIModelItems.Add(viewIModelItem);
      }

      return viewIModelItems;
    }

    /// <summary>
    /// Adds the direct targets of outgoing edges that pass the filter, skipping null targets; it
    /// goes one step only. The loop walks a copy, so adding to initialSet does not disturb it.
    /// Example: {A} with edges A→B and B→C becomes {A, B}.
    /// </summary>
    protected static void AddReferencedSet(JetHashSet<IDiagramGraphNode> initialSet, Func<IDiagramGraphEdge, bool> filterFunc)
    {
      var items = new List<IDiagramGraphNode>(initialSet);
      foreach (var activeProjectNode in items)
      {
        var outcoming = activeProjectNode.Outcoming;
        foreach (var item in outcoming)
        {
          if (filterFunc(item))
          {
            var elm = item.Target;

            if (elm != null)
            {
              initialSet.Add(elm);
            }
          }
        }
      }
    }

    /// <summary>
    /// Mirror of AddReferencedSet along incoming edges, adding their sources; {C} with edges A→B
    /// and B→C becomes {B, C}.
    /// </summary>
    protected static void AddDependentSet(JetHashSet<IDiagramGraphNode> initialSet, Func<IDiagramGraphEdge, bool> filterFunc)
    {
      var items = new List<IDiagramGraphNode>(initialSet);
      foreach (var activeProjectNode in items)
      {
        var incoming = activeProjectNode.Incoming;
        foreach (var item in incoming)
        {
          if (filterFunc(item))
          {
            var elm = item.Source;
            initialSet.Add(elm);
          }
        }
      }
    }

    /// <summary>
    /// Every edge passes the filter, so the kept set is the given nodes plus their direct targets.
    /// </summary>
    public virtual void ShowOnlyThisAndReferenced([NotNull] ICollection<IDiagramGraphNode> targetNodes)
    {
      var selectedSet =  targetNodes.ToJetHashSet();

      AddReferencedSet(selectedSet, edge => true);

      ShowOnlyThese(selectedSet);
    }

    public virtual void ShowOnlyThisAndDependent([NotNull] ICollection<IDiagramGraphNode> targetNodes)
    {
      var selectedSet = targetNodes.ToJetHashSet();

      AddDependentSet(selectedSet, edge => true);

      ShowOnlyThese(selectedSet);
    }

    /// <summary>
    /// Every view-model node outside the expanded leaf set, group nodes included, is gathered with
    /// its related elements into a RemoveNodesAction. That action runs through the undo helper, so
    /// the filtering can be undone.
    /// </summary>
    public virtual void ShowOnlyThese(ICollection<IDiagramGraphNode> targetNodes)
    {
      var leafs = GetOnlylLeafAndAllNested(targetNodes);
      var removeList = JalsaTroWrapper.ViewModelGraph.Nodes.Except(leafs).ToList();
      var elementsToRemove = removeList.GetRelatedElements();
      var removeNodesAction = new RemoveNodesAction(elementsToRemove, this);
      UndoHelper.DoActionAndPush(removeNodesAction);
    }

    /// <summary>
    /// Uses the first selected node or edge as the anchor point. A node anchors at its left edge
    /// and bottom, so X=10, Y=20, Height=30 gives (10, 50); an edge anchors at its source port.
    /// With neither one selected, no popup context is returned.
    /// </summary>
    private PopupWindowContextSource GetPopupContextFrom(IActionManager actionManager)
    {
      PointD? elementPoint = null;
      var graph = JalsaTroWrapper.Selection;
      foreach (var viewIModelItem in graph)
      {
        var viewNode = viewIModelItem as INode;
        if (viewNode != null)
        {
          elementPoint = new PointD(viewNode.Layout.X, viewNode.Layout.Y + viewNode.Layout.Height);
        }

        if (viewIModelItem is IEdge)
        {
          elementPoint = new PointD(((IEdge)viewIModelItem).SourcePort.Location);
        }

        if (elementPoint != null)
        {
          break;
        }
      }

      if (elementPoint == null)
      {
        return null;
      }

      var createContext = new Func<Lifetime, PopupWindowContext>(lifetime => new JalsaTroToolWindowPopupContext(JalsaTroWrapper.GraphControl, lifetime, actionManager, elementPoint.Value));
      return new PopupWindowContextSource(createContext);
    }

    /// <summary>
    /// Selected nodes whose Tag is not a diagram graph node are dropped before expansion.
    /// </summary>
    public ICollection<IDiagramGraphNode> GetAllLeafElementsUnderSelection()
    {
      var selectedNodes = JalsaTroWrapper.Selection.OfType<INode>().SelectNotNull(node => node.Tag as IDiagramGraphNode);
      return GetOnlylLeafAndAllNested(selectedNodes);
    }

    /// <summary>
    /// Collects the recursively nested items of each selected item, leaving out group nodes; the
    /// set merges shared descendants, and empty input gives an empty set.
    /// </summary>
    public virtual ICollection<IDiagramGraphNode> GetOnlylLeafAndAllNested(IEnumerable<IDiagramGraphNode> selectedItems)
    {
      var leafs = new JetHashSet<IDiagramGraphNode>();
      foreach (var selectedItem in selectedItems)
      {
        var descendats = JalsaTroWrapper.GetNestedItemsRecursive(selectedItem);
        foreach (var descendat in descendats)
        {
          if (!(descendat is IDiagramGroupNode))
          {
            leafs.Add(descendat);
          }
        }
      }

      return leafs;
    }

    internal void AddElementsInternal(ICollection<IDiagramGraphElement> itemsToAdd)
    {
      // Only elements absent from the view model are added and recorded, so adding duplicates or
      // items already shown leaves the jalsaTro graph unchanged.
      var graphDiff = new GraphDiff();
      var currentElements = GraphUtils.Elements(JalsaTroWrapper.ViewModelGraph).ToHashSet();

      foreach (var itemToAdd in itemsToAdd)
      {
        if (currentElements.Add(itemToAdd))
        {
          graphDiff.NewElements.Add(itemToAdd);
          JalsaTroWrapper.ViewModelGraph.AddElement(itemToAdd);
        }
      }

      // The jalsaTro graph is synced from the diff under a read lock, taken when available.
      using (var cookie = TryReadLockCookie.Create(NullProgressIndicator.Instance, myLocks, null, false))
      {
        // This runs even when the diff is empty, for example when every item was already present.
        JalsaTroWrapper.UpdateJalsaTroGraph(graphDiff);
      }
    }

    /// <summary>
    /// Mirrors AddElementsInternal: elements that are not in the view-model graph are ignored.
    /// </summary>
    internal void RemoveElementsInternal(ICollection<IDiagramGraphElement> diagramGraphElements)
    {
      var graphDiff = new GraphDiff();
      var currentElements = GraphUtils.Elements(JalsaTroWrapper.ViewModelGraph).ToHashSet();
      foreach (var element in diagramGraphElements)
      {
        if (currentElements.Contains(element))
        {
          graphDiff.ElementsToRemove.Add(element);
          JalsaTroWrapper.ViewModelGraph.RemoveElement(element);
        }
      }

      using (var cookie = TryReadLockCookie.Create(NullProgressIndicator.Instance, myLocks, null, false))
      {
        JalsaTroWrapper.UpdateJalsaTroGraph(graphDiff);
      }
    }

    public void Navigate(IDiagramGraphNode graphNode)
    {
      // Finds the jalsaTro node tagged with the given graph node; if none is shown, nothing happens.
      var node = JalsaTroWrapper.GraphControl.Graph.Nodes.Where(yNode =>
          {
            var localGraphNode = yNode.Tag as IDiagramGraphNode;
            if (localGraphNode == null)
            {
              return false;
            }

            return graphNode.Equals(localGraphNode);
          }).
        FirstOrDefault();

      if (node == null)
      {
        return;
      }
      
      // The node's layout is read when the queued work runs, 200 ms later, so the view centers on
      // its position at that time with zoom 0.5.
      myLocks.QueueAt(DescriptorLifetime, "Navigate to node", TimeSpan.FromMilliseconds(200), () =>
      {
        JalsaTroWrapper.GraphControl.Center = node.Layout.GetCenterPoint();
        JalsaTroWrapper.GraphControl.Zoom = 0.5;
      });
    }
  }
}
