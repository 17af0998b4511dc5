/*
 * Wraps a view-model diagram graph in an interactive graph control. Every view-model node, group
 * and edge gets a counterpart in a full model graph, and a folding manager exposes a managed view
 * of that graph; the control displays that view, and layout, hovering and selection all work on
 * it. Initialize builds everything once in a fixed order, UpdateJalsaTroGraph applies later diffs,
 * and two dictionaries map view-model elements and model items both ways. Layout requests are
 * debounced through a grouping event and run either incrementally for queued new nodes or as a
 * full animated hierarchic layout, while myIsLayouting suppresses hover and partial layouts.
 * Styles come from overridable getters and theme-dependent style properties, and hovering
 * highlights the hovered item's neighbourhood while fading everything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.Threading;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.DataFlow;
using JetBrains.UI.Interop.Diagramming.Avalon;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Util;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Threading;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.IO;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Partial;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using JetBrains.Diagramming.Wrapper.UI;

namespace JetBrains.Diagramming.Wrapper
{
  public class JalsaTroGraphWrapperBase
  {
    /// <summary>
    /// Created in InitializeInputMode, so it stays null until the constructor's Initialize call has
    /// run; Delete fires it with the view-model elements currently selected.
    /// </summary>
    public JetBrains.DataFlow.ISignal<ICollection<IDiagramGraphElement>> ItemDeletedSignal;
    /// <summary>
    /// Created together with ItemDeletedSignal in InitializeInputMode.
    /// </summary>
    public JetBrains.DataFlow.ISignal<ReparentingDataClass> NodeReparented;
    [NotNull]
    private IDiagramGraph myViewModelGraph;
    protected readonly JetBrains.DataFlow.Lifetime Lifetime;

    [NotNull]
    private GraphControlWindowBase myGraphControlWindowBase;
    /// <summary>
    /// Model graph holding one item per mapped view-model element, including nodes inside collapsed
    /// groups; GraphControl shows the folding view over it, not this graph itself.
    /// </summary>
    private readonly zaldaNia.jalsaTro.UI.Model.IGraph myFullGraph;
    /// <summary>
    /// InitializeLayouters rebuilds this list; LayoutAll always uses the entry at LayoutIndex.
    /// </summary>
    protected readonly List<zaldaNia.jalsaTro.Layout.ILayouter> myLayouters = new List<zaldaNia.jalsaTro.Layout.ILayouter>();
    [NotNull]
    protected GraphEditorInputMode myInputMode = new GraphEditorInputMode();
    /// <summary>
    /// Grouping facade of myFullGraph, set in FoldGraph; GroupGraph nests nodes through it and
    /// ClearGraph empties its graph.
    /// </summary>
    IGroupedGraph myGroupedGraph;
    protected FoldingManager myFoldingManager;
    /// <summary>
    /// Managed view created from myFoldingManager; GetRepresentative, Collapse, Expand and
    /// Hierarchy lookups go through it, and FoldGraph assigns its Graph to GraphControl.Graph.
    /// </summary>
    protected IFoldedGraph myCurrentFoldingGraph;
    protected IUIApplication myEnvironment;
    [NotNull]
    protected readonly Dictionary<IDiagramGraphElement, IModelItem> myContentToJalsaTroMapper = new Dictionary<IDiagramGraphElement, IModelItem>();
    private const string VisualMapperTag = "VisualMapper";
    [NotNull]
    protected DictionaryMapper<IModelItem, IDiagramGraphElement> myVisualMapper = new DictionaryMapper<IModelItem, IDiagramGraphElement>();
    private bool myIsDarkTheme;
    /// <summary>
    /// Group nodes created so far, keyed by view-model group; GroupGraph uses it to skip groups
    /// that already exist and to find groups that have left the view model.
    /// </summary>
    protected readonly Dictionary<IDiagramGroupNode, INode> myGroupNodes = new Dictionary<IDiagramGroupNode, INode>();
    private const int LayoutIndex = 0;
    /// <summary>
    /// Item under the mouse in the displayed graph, or null; while it is non-null the parameterless
    /// RefreshStyles does nothing, so hover highlighting is not overwritten.
    /// </summary>
    private IModelItem myHoveredModelItem;
    protected GroupingEvent myItemHoveredEvent;
    /// <summary>
    /// Debounces layout requests; created in InitializeLayoutEvents and handled by
    /// RefreshLayoutInternal.
    /// </summary>
    protected JetBrains.Threading.GroupingEvent myDoLayoutGroupingEvent;
    private JetBrains.Threading.GroupingEvent myRedoEvent;
    private JetBrains.Threading.GroupingEvent myUndoEvent;
    protected string FamilyName;
    /// <summary>
    /// True while a layout or its animation runs; hover handling, LayoutEdgesAtNodes and
    /// LayoutIncrementalInternal return early while it is set.
    /// </summary>
    protected bool myIsLayouting;
    protected IActionBarManager myActionBarManager;
    /// <summary>
    /// New view nodes waiting for an incremental layout; when the list is non-empty,
    /// RefreshLayoutInternal takes the incremental path.
    /// </summary>
    protected List<INode> myIncrementalNodes = new List<INode>();
    /// <summary>
    /// Flags read by PartialLayouter through the view graph's mapper registry; CreateMappers sets
    /// this and the node mapper below, and the layout methods set entries to true only for the
    /// duration of a partial layout.
    /// </summary>
    protected IMapper<IEdge, bool> myPartialEdgeMapper;
    protected IMapper<INode, bool> myPartialNodeMapper;
    private readonly IShellLocks myLocks;
    private readonly IColorThemeManager myColorThemeManager;
    private EdgeRouter myEdgeRouter;
    /// <summary>
    /// Mirror of GraphControl.Selection, kept in step by the ItemSelected and ItemDeselected
    /// handlers and exposed through Selection.
    /// </summary>
    private readonly IGraphSelection mySelection = new GraphSelection();
    protected ILabelStyle ItemNodeLabelStyle { get; set; }
    protected ILabelStyle HighlightedNodeLabelStyle { get; set; }
    protected ILabelStyle HighlightedNewNodeLabelStyle { get; set; }
    protected ILabelStyle HighlightedRemovedNodeLabelStyle { get; set; }
    protected ILabelStyle FadedNodeLabelStyle { get; set; }
    protected ILabelStyle FadedNewNodeLabelStyle { get; set; }
    protected ILabelStyle FadedRemovedNodeLabelStyle { get; set; }

    protected ILabelStyle NewNodeLabelStyle { get; set; }

    protected ILabelStyle RemovedNodeLabelStyle { get; set; }

    protected ILabelStyle GroupNodeLabelStyle { get; set; }

    protected INodeStyle GroupNodeStyle { get; set; }

    protected INodeStyle SelectedNodeStyle { get; set; }

    protected INodeStyle HighlightedNodeStyle { get; set; }

    protected INodeStyle HighlightedNewNodeStyle { get; set; }

    protected INodeStyle HighlightedRemovedNodeStyle { get; set; }

    protected INodeStyle FadedNodeStyle { get; set; }

    protected INodeStyle FadedNewNodeStyle { get; set; }

    protected INodeStyle FadedRemovedNodeStyle { get; set; }

    protected INodeStyle RegularItemNodeStyle { get; set; }

    protected INodeStyle AssemblyNodeStyle { get; set; }

    protected INodeStyle NewNodesStyle { get; set; }

    protected IEdgeStyle NewEdgesStyle { get; set; }

    protected IEdgeStyle FadedEdgesStyle { get; set; }
    protected IEdgeStyle FadedPathStyle { get; set; }

    protected IEdgeStyle PathEdgesStyle { get; set; }

    protected IEdgeStyle UnusedFadedEdgeStyle { get; set; }

    protected INodeStyle RemovedNodesStyle { get; set; }

    protected IEdgeStyle RemovedEdgesStyle { get; set; }

    protected IEdgeStyle UnusedEdgeStyle { get; set; }

    protected IEdgeStyle OutputEdgeStyle { get; set; }

    protected IEdgeStyle FadedOutputEdgeStyle { get; set; }

    protected IEdgeStyle SelectedEdgeStyle { get; set; }

    protected IEdgeStyle DefaultEdgeStyle { get; set; }

    protected INodeStyle ProcessingProjectStyle { get; set; }

    protected ILabelStyle ReferencesWeightStyle { get; set; }

    /// <summary>
    /// InitializeControl runs before any field is assigned, and Initialize runs last, after the
    /// locks, lifetime and theme manager are stored. Both are virtual, so overrides execute before
    /// the body of a subclass constructor and cannot rely on fields that subclass assigns there.
    /// </summary>
    public JalsaTroGraphWrapperBase(IDiagramGraph graph,
                                  JetBrains.DataFlow.Lifetime lifetime,
                                  IActionBarManager actionBarManager,
                                  IUIApplication uiApplication,
                                  IColorThemeManager colorThemeManager)
    {
      InitializeControl();
      myViewModelGraph = graph;
      Lifetime = lifetime;
      myLocks = uiApplication.ShellLocks;

      myActionBarManager = actionBarManager;
      myEnvironment = uiApplication;
      myColorThemeManager = colorThemeManager;
      myFullGraph = new DefaultGraph();


      // DisposeResources runs when the lifetime terminates.
      lifetime.AddAction(DisposeResources);
      Initialize();
    }

    protected virtual void DisposeResources()
    {
      // ClearGraph has to come first because it calls myVisualMapper.Clear, and myVisualMapper is
      // nulled further down. The empty view-model graph that ClearGraph assigns is dropped again a
      // few lines later.
      ClearGraph();
      myContentToJalsaTroMapper.Clear();
      myGroupedGraph = null;
      myViewModelGraph = null;
      myIncrementalNodes.Clear();
      myPartialEdgeMapper = null;
      myPartialNodeMapper = null;
      myVisualMapper = null;
      myHoveredModelItem = null;
      myGroupNodes.Clear();
    }

    protected virtual void InitializeControl()
    {
      myGraphControlWindowBase = new GraphControlWindowBase();
    }

    protected virtual GraphControlWindowBase CreateGraphWindow()
    {
      return new GraphControlWindowBase();
    }

    protected virtual void InitializeLayoutEvents(JetBrains.DataFlow.Lifetime lifetime)
    {
      // Each call creates a new event bound to the given lifetime; requests fired through it are
      // grouped, with 0.3 s as the interval, into RefreshLayoutInternal calls.
      myDoLayoutGroupingEvent = myLocks.GroupingEvents[Rgc.Invariant].CreateEvent(lifetime, "ArchitectureGraphRefresh", TimeSpan.FromSeconds(.3), RefreshLayoutInternal);
    }

    protected void RefreshLayoutInternal()
    {
      // Queued nodes select the incremental layout; an empty queue, which RefreshLayoutAll
      // guarantees, selects the full layout. The queue is cleared afterwards either way, so nodes
      // queued while LayoutIncrementalInternal returned early for a running layout are dropped.
      if (myIncrementalNodes.Count > 0)
        LayoutIncrementalInternal();
      else
        LayoutAll();
      myIncrementalNodes.Clear();
    }

    public virtual void UpdateJalsaTroGraph(GraphDiff graphDiff)
    {
      // Callers must hold the reentrancy guard and read access; the asserts fail otherwise.
      myLocks.ReentrancyGuard.AssertGuarded();
      myLocks.AssertReadAccessAllowed();
      // New nodes are created in diff order, and edges are created in a second pass, so both
      // endpoints of a new edge are mapped when CreateEdge runs.
      foreach (var element in graphDiff.NewElements)
      {
        var node = element as IDiagramGraphNode;
        if (node != null)
        {
          var yNode = CreateNodeOrGroup(node);
          // InsertElement runs after the node is mapped. It looks up both the new element and its
          // parent in myContentToJalsaTroMapper to attach the node under its group.
          InsertElement(element);
          // The cast gives null for plain nodes, so overrides receive null for them.
          CollapaseNodeIfNeeded(element as IDiagramGroupNode, yNode);
        }
      }

      foreach (var element in graphDiff.NewElements)
      {
        var edge = element as IDiagramGraphEdge;
        if (edge != null)
          CreateEdge(edge);
      }

      // Removal runs after all additions. The mapping entry is dropped even when the item is
      // already absent from the full graph; the Contains check only skips the graph removal.
      foreach (var diagramElement in graphDiff.ElementsToRemove)
      {
        if (myContentToJalsaTroMapper.TryGetValue(diagramElement, out var modelItem))
        {
          myContentToJalsaTroMapper.Remove(diagramElement);
          if (myFullGraph.Contains(modelItem))
          {
            // Deselecting first raises ItemDeselected, so mySelection also loses the item before
            // it leaves the graph.
            if (GraphControl.Selection.IsSelected(modelItem))
              GraphControl.Selection.SetSelected(modelItem, false);
            if (modelItem is INode node)
              myFullGraph.Remove(node);
            if (modelItem is IEdge edge)
              myFullGraph.Remove(edge);
          }
        }
      }

      // This does nothing while an item is hovered, because the parameterless overload checks
      // myHoveredModelItem.
      RefreshStyles();
      GraphControl.Invalidate();
    }


    public IGraph FullGraph
    {
      get { return myFullGraph; }
    }

    public IDiagramGraph ViewModelGraph
    {
      get { return myViewModelGraph; }
      set
      {
        myViewModelGraph = value;
      }
    }

    public bool IsDarkTheme
    {
      get { return myIsDarkTheme; }
    }

    public JetBrains.Threading.GroupingEvent RedoEvent
    {
      get { return myRedoEvent; }
    }

    public JetBrains.Threading.GroupingEvent UndoEvent
    {
      get { return myUndoEvent; }
    }

    /// <summary>
    /// Wires nesting into the folding view in two steps: a group adopts its already-mapped nested
    /// elements, and then the element itself is attached to its immediate view-model parent. Any
    /// failed lookup ends that step silently, so a node whose parent arrives later gets nested only
    /// when that parent is inserted and adopts it.
    /// </summary>
    private void InsertElement(IDiagramGraphElement element)
    {
      if (element is IDiagramGroupNode groupNode)
      {
        myContentToJalsaTroMapper.TryGetValue(groupNode, out var folderNode);
        // folderNode is the full-graph node, and GetRepresentative gives its item in the folding
        // view, which is what SetParent on the view's grouped graph works with.
        var group = myCurrentFoldingGraph.GetRepresentative(folderNode) as INode;
        if (group == null)
          return;
        foreach (var nestedElement in groupNode.NestedElements)
        {
          if (myContentToJalsaTroMapper.TryGetValue(nestedElement, out var item))
          {
            var child = myCurrentFoldingGraph.GetRepresentative(item) as INode;
            if (child != null)
            {
              myCurrentFoldingGraph.GroupedGraph.SetParent(child, group);
            }
          }
        }
      }

      // This step also runs for group nodes, so a new group is placed under its own parent group.
      var parent = myViewModelGraph.GetImmediateParent(element);
      if (parent != null)
      {
        if (!myContentToJalsaTroMapper.TryGetValue(parent, out var parentElement))
          return;
        var parentNode = myCurrentFoldingGraph.GetRepresentative(parentElement) as INode;
        if (parentNode == null)
          return;
        if (!myContentToJalsaTroMapper.TryGetValue(element, out var child))
          return;
        var yChild = myCurrentFoldingGraph.GetRepresentative(child) as INode;
        if (yChild != null)
          myCurrentFoldingGraph.GroupedGraph.SetParent(yChild, parentNode);
      }
    }

    /// <summary>
    /// Restyles the given items of the displayed graph from their Tag and skips items the graph no
    /// longer contains. HighlightHovered calls this overload with its neighbourhood set; nodes
    /// tagged as groups are left unchanged by RefreshNodeAndLabelsStyle.
    /// </summary>
    private void RefreshStyles(IEnumerable<IModelItem> modelItems)
    {
      foreach (var modelItem in modelItems)
      {
        if (GraphControl.Graph.Contains(modelItem))
        {
          if (modelItem is INode node)
          {
            var dataNode = node.Tag as IDiagramGraphElement;
            RefreshNodeAndLabelsStyle(dataNode, node);
          }

          if (modelItem is IEdge edge)
          {
            // Edges without a Tag keep their current style, and so do edges for which GetEdgeStyle
            // returns null.
            if (edge.Tag != null)
            {
              var style = GetEdgeStyle(edge.Tag as IDiagramGraphEdge, edge);
              if (style != null)
              {
                GraphControl.Graph.SetStyle(edge, style);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Public variant keyed by view-model elements. Each element is mapped to its full-graph item
    /// and then to its representative in the view; unmapped elements, and those whose
    /// representative is not in the displayed graph, are skipped.
    /// </summary>
    public void RefreshStyles(IEnumerable<IDiagramGraphElement> dataElements)
    {
      foreach (var dataElement in dataElements)
      {
        var ee = myContentToJalsaTroMapper.TryGetValue(dataElement);
        if (ee != null)
        {
          var jalsatroItem = myCurrentFoldingGraph.GetRepresentative(ee);
          if (jalsatroItem is INode node)
          {
            if (GraphControl.Graph.Contains(node))
            {
              RefreshNodeAndLabelsStyle(dataElement, node);
            }
          }

          if (jalsatroItem is IEdge edge)
          {
            if (GraphControl.Graph.Contains(edge))
            {
              var style = GetEdgeStyle(dataElement as IDiagramGraphEdge, edge);
              if (style != null)
              {
                GraphControl.Graph.SetStyle(edge, style);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Resets every node and edge of the displayed graph to its regular style, but only when
    /// nothing is hovered; the hover code clears myHoveredModelItem first whenever it wants this
    /// reset.
    /// </summary>
    public void RefreshStyles()
    {
      if (myHoveredModelItem == null)
      {
        foreach (var node in GraphControl.Graph.Nodes)
        {
          var dataNode = node.Tag as IDiagramGraphElement;
          if (dataNode != null)
          {
            RefreshNodeAndLabelsStyle(dataNode, node);
          }
        }

        foreach (var edge in GraphControl.Graph.Edges)
        {
          var dataEdge = edge.Tag as IDiagramGraphEdge;
          if (dataEdge != null)
          {
            var style = GetEdgeStyle(dataEdge, edge);
            if (style != null)
            {
              GraphControl.Graph.SetStyle(edge, style);
            }
          }
        }
      }
    }

    /// <summary>
    /// Order matters here. The folding view must exist before CreateMappers registers on it.
    /// InitializeStyles must precede BuildJalsaTroGraph and also InitializeFoldingManager, whose
    /// converters read GroupNodeStyle and DefaultEdgeStyle. InitGraphMappers must follow FoldGraph,
    /// which is where GraphControl.Graph is pointed at the folding view.
    /// </summary>
    protected virtual void Initialize()
    {
      // Requires read access; the assert fails otherwise.
      myLocks.AssertReadAccessAllowed();

      ((DefaultGraph)myFullGraph).GroupingSupported = true;
      // The folding manager wraps the full graph, whose grouping support was switched on just
      // above.
      myFoldingManager = new FoldingManager(myFullGraph);
      myCurrentFoldingGraph = myFoldingManager.CreateManagedView();
      CreateMappers();
      InitializeInputMode();
      // Styles are initialised before BuildJalsaTroGraph, because creating nodes and edges reads the
      // style and label-style properties.
      InitializeStyles();
      BuildJalsaTroGraph();
      GraphControl.AutoMouseWheelZoom = true;
      InitializeFoldingManager();
      FoldGraph();
      InitGraphMappers();
    }

    /// <summary>
    /// Nests the nodes, marks every view item as not partial, subscribes to collapse and expand for
    /// the lifetime, and only then hands the folding view to the control.
    /// </summary>
    protected virtual void FoldGraph()
    {
      myGroupedGraph = myFullGraph.GetGroupedGraph();
      // With automatic adjustment off, group bounds change only where this class sets them, as in
      // GroupGraph and OnGroupCollapsed.
      myGroupedGraph.AutoAdjustGroupNodeBounds = false;
      GroupGraph();
      // Runs after GroupGraph, so the flags cover the items as they appear in the grouped view.
      IgnoreItemsToLayout();
      Lifetime.AddBracket(() => myCurrentFoldingGraph.GroupCollapsed += OnGroupCollapsed,
                          () => myCurrentFoldingGraph.GroupCollapsed -= OnGroupCollapsed);
      Lifetime.AddBracket(() => myCurrentFoldingGraph.GroupExpanded += OnGroupExpanded,
                          () => myCurrentFoldingGraph.GroupExpanded -= OnGroupExpanded);
      GraphControl.Graph = myCurrentFoldingGraph.Graph;
    }

    /// <summary>
    /// Sets every current node and edge of the view to false in the partial-layout mappers; items
    /// added later fall back to the mappers' default, which is false when CreateMappers created
    /// them.
    /// </summary>
    protected virtual void IgnoreItemsToLayout()
    {
      foreach (var node in myCurrentFoldingGraph.Graph.Nodes)
        myPartialNodeMapper[node] = false;
      foreach (var edge in myCurrentFoldingGraph.Graph.Edges)
        myPartialEdgeMapper[edge] = false;
    }

    /// <summary>
    /// Reuses mappers already registered under the PartialLayouter keys; otherwise it registers new
    /// dictionary mappers whose default is false, so items that are never flagged count as not
    /// partial.
    /// </summary>
    protected virtual void CreateMappers()
    {
      myPartialNodeMapper = myCurrentFoldingGraph.Graph.MapperRegistry.GetMapper<INode, bool>(PartialLayouter.PartialNodesDpKey);
      if (myPartialNodeMapper == null)
      {
        myPartialNodeMapper = new DictionaryMapper<INode, bool> { DefaultValue = false };
        myCurrentFoldingGraph.Graph.MapperRegistry.AddMapper(PartialLayouter.PartialNodesDpKey, myPartialNodeMapper);
      }

      myPartialEdgeMapper = myCurrentFoldingGraph.Graph.MapperRegistry.GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);
      if (myPartialEdgeMapper == null)
      {
        myPartialEdgeMapper = new DictionaryMapper<IEdge, bool> { DefaultValue = false };
        myCurrentFoldingGraph.Graph.MapperRegistry.AddMapper(PartialLayouter.PartialEdgesDpKey, myPartialEdgeMapper);
      }
    }

    /// <summary>
    /// Works in three passes: create view-model groups missing from myGroupNodes, nest each group's
    /// mapped node children under it and size its representative, then remove groups that have left
    /// the view model. After BuildJalsaTroGraph, the first pass finds every group already recorded,
    /// because CreateNodeOrGroup stores each group it creates.
    /// </summary>
    private void GroupGraph()
    {
      foreach (var diagramGroupNode in myViewModelGraph.GroupNodes)
      {
        if (!myGroupNodes.ContainsKey(diagramGroupNode))
          CreateNodeOrGroup((IDiagramGraphElement)diagramGroupNode);
      }

      foreach (var diagramGroupNode in myViewModelGraph.GroupNodes)
      {
        myContentToJalsaTroMapper.TryGetValue(diagramGroupNode, out var folderNode);
        if (folderNode is INode groupNode)
        {
          var allNestedElements = new List<INode>();

          foreach (var nestedElement in diagramGroupNode.NestedElements)
          {
            if (myContentToJalsaTroMapper.TryGetValue(nestedElement, out var item))
            {
              // Only node items are nested; a nested element that maps to an edge is skipped.
              if (item is INode)
              {
                allNestedElements.Add(item as INode);
              }
            }
          }


          myGroupedGraph.GroupNodes(groupNode, allNestedElements);
          var yNode = myCurrentFoldingGraph.GetRepresentative(groupNode);
          if (yNode != null)
          {
            var groupBounds = CalculateCollapsedGroupNodeSize(yNode, diagramGroupNode);
            myCurrentFoldingGraph.Graph.SetBounds(yNode, groupBounds);
          }
        }
      }

      // The stale groups are collected first because myGroupNodes cannot be modified while its
      // keys are being enumerated.
      var nodesToDelete = new List<IDiagramGroupNode>();
      foreach (var groupNode in myGroupNodes.Keys)
      {
        if (!myViewModelGraph.GroupNodes.Contains(groupNode))
          nodesToDelete.Add(groupNode);
      }

      foreach (var diagramGroupNode in nodesToDelete)
      {
        var yGroupNode = myGroupNodes.TryGetValue(diagramGroupNode);
        if (yGroupNode != null)
          FullGraph.Remove(yGroupNode);
        myGroupNodes.Remove(diagramGroupNode);
      }
    }

    /// <summary>
    /// Width is the larger of 400 and the title width, which is the widest label plus 200, or twice
    /// the node width when there is no label; height is width divided by 2.5, and the position is
    /// kept. Example: a widest label of 350 gives 550 × 220, and an unlabelled node 120 wide gives
    /// max(400, 240) = 400 × 160.
    /// </summary>
    protected virtual RectD CalculateCollapsedGroupNodeSize(INode representative, IDiagramGroupNode initialGroupNode)
    {
      var titleWidth = 0d;
      if (representative.Labels.IsEmpty())
        titleWidth = representative.Layout.Width * 2;
      else
        titleWidth = representative.Labels.Max(label1 => label1.Layout.Width) + 200; //title width in px + some space around  
      var nodeWidth = Math.Max(400, titleWidth);
      var nodeHeight = nodeWidth / 2.5;
      return new RectD(representative.Layout.X, representative.Layout.Y, nodeWidth, nodeHeight);
    }


    private void OnGroupExpanded(object source, ItemEventArgs<INode> evt)
    {
      // Expanding reveals children, so the whole graph is laid out again through the debounced
      // event.
      RefreshLayoutAll();
    }

    /// <summary>
    /// The collapsed node gets the group label again, because the dummy node converter does not
    /// copy labels. AddLabel sees that the node is collapsed in the view and adds the label through
    /// the displayed graph; the node is then resized and a full debounced layout is requested.
    /// </summary>
    private void OnGroupCollapsed(object source, ItemEventArgs<INode> evt)
    {
      var collapsedNode = evt.Item as INode;
      var groupNode = collapsedNode.Tag as IDiagramGroupNode;
      // Collapsed nodes not tagged with a view-model group are left alone.
      if (groupNode == null)
        return;
      AddLabel(groupNode, collapsedNode);
      var groupBounds = CalculateCollapsedGroupNodeSize(collapsedNode, groupNode);
      GraphControl.Graph.SetBounds(collapsedNode, groupBounds);
      RefreshLayoutAll();
    }

    /// <summary>
    /// Collapsed groups are drawn with GroupNodeStyle, start at 300 × 150, and get no copied label.
    /// This needs InitializeStyles to have run first, because otherwise GroupNodeStyle and
    /// DefaultEdgeStyle are still null when they are handed to the converters.
    /// </summary>
    private void InitializeFoldingManager()
    {
      var dummyNodeConverter = new DefaultDummyNodeConverter();
      dummyNodeConverter.CollapsedNodeStyle = GroupNodeStyle;       
      dummyNodeConverter.CopyFirstLabel = false;      
      dummyNodeConverter.InitialSize = new SizeD(300, 150);
      myFoldingManager.DummyNodeConverter = dummyNodeConverter;
      var edgeConverter = InitializeDummyEdgeConverter();
      myFoldingManager.DummyEdgeConverter = edgeConverter;
    }

    /// <summary>
    /// Overridable factory for the edge converter; the base one draws dummy edges with
    /// DefaultEdgeStyle.
    /// </summary>
    protected virtual IDummyEdgeConverter InitializeDummyEdgeConverter()
    {
      var dummyEdgeConverter = new MergingDummyEdgeConverter();
      dummyEdgeConverter.DummyEdgeStyle = DefaultEdgeStyle;
      return dummyEdgeConverter;
    }


    public virtual void InitializeStyles()
    {
      // The theme is read once here; a later theme change takes effect only when
      // ReInitColorsAndStyles runs InitializeStyles again.
      myIsDarkTheme = myColorThemeManager.IsDarkTheme(Lifetime).Value;
      if (IsDarkTheme)
        GraphControl.Background = new SolidColorBrush(Color.FromRgb(38, 38, 38));
      // Because it is called from here, each run of InitializeStyles also creates a new layout
      // grouping event.
      InitializeLayoutEvents(Lifetime);
      InitializeItemNodesStyle();
      InitializeGroupNodesStyle();
      // Fonts must come before InitializeLabelsStyle and InitializeDiffStyles, which resolve
      // typefaces through GetFontName and FamilyName.
      InitializeFonts();
      InitializeLabelsStyle();
      InitializeEdgeStyle();
      InitializeDiffStyles();
      // Rebuilds the layouter list, so LayoutIndex 0 refers to the layouter created by this call
      // or by an override.
      InitializeLayouters();
      GraphControl.SnapsToDevicePixels = true;
    }

    protected virtual void InitializeFonts()
    {
      // Read by GetFontName for every label style; an override can choose another family.
      FamilyName = "Segoe UI";
    }

    /// <summary>
    /// Tooltip hook subscribed in InitializeInputMode; the base supplies no tooltip.
    /// </summary>
    protected virtual void QueryItemToolTip(object sender, QueryItemToolTipEventArgs<IModelItem> eventArgs)
    {
      return;
    }

    /// <summary>
    /// Adds a separate editor input mode whose snap context pulls nodes and bends to a 200 × 200
    /// grid when they come within 30 units of it. The grid visual is added but hidden, and the zoom
    /// and viewport handlers are attached without a lifetime bracket.
    /// </summary>
    protected virtual void InitializeSnapping()
    {
      var snapContext = new GraphSnapContext();
      snapContext.SnapOrthogonalMovement = false;
      snapContext.SnapBendAdjacentSegments = true;
      snapContext.GridSnapType = GridSnapType.All;
      snapContext.SnapDistance = 30;
      var gridInfo = new GridInfo
      {
        HorizontalSpacing = 200,
        VerticalSpacing = 200
      };
      var visual = new GridVisualCreator(gridInfo);
      visual.Visible = false;
      GraphControl.Add(visual, CanvasObjectDescriptor.Instance, GraphControl.BackgroundGroup);
      GraphControl.Invalidate();
      GraphControl.ZoomChanged += (a, b) => GraphControl.Invalidate();
      GraphControl.ViewportChanged += (a, b) => GraphControl.Invalidate();
      snapContext.NodeGridConstraintProvider = new SimpleGridConstraintProvider<INode>(gridInfo);
      snapContext.BendGridConstraintProvider = new SimpleGridConstraintProvider<IBend>(gridInfo);
      var gem = new GraphEditorInputMode();
      gem.SnapContext = snapContext;
      GraphControl.InputModes.Add(gem);
    }

    /// <summary>
    /// Empty hook; GroupNodeStyle stays null unless an override sets it, and
    /// InitializeFoldingManager passes it on as the collapsed-node style.
    /// </summary>
    protected virtual void InitializeGroupNodesStyle()
    {
    }

    /// <summary>
    /// Resizes the label's owner node to the label's size plus 100 in each dimension and keeps its
    /// position. Owners that are not nodes, and sources that are not graphs, are ignored. Example:
    /// a 300 × 40 label gives a 400 × 140 node.
    /// </summary>
    protected virtual void GraphLabelChanged(object source, ItemEventArgs<ILabel> evt)
    {
      var groupNode = evt.Item.Owner as INode;
      var iGraph = source as zaldaNia.jalsaTro.UI.Model.IGraph;
      var label = evt.Item as ILabel;
      if (groupNode == null || iGraph == null)
        return;
      iGraph.SetBounds(groupNode, new RectD(groupNode.Layout.X, groupNode.Layout.Y, label.Layout.Width + 100, label.Layout.Height + 100));
    }

    /// <summary>
    /// Builds the node, edge and label styles used for diff highlighting, with every brush chosen
    /// by myIsDarkTheme. Node styles use 5-wide pens, new edges are dotted and 3 wide, removed
    /// edges are solid and 4 wide, and the faded node variants have a transparent fill.
    /// </summary>
    protected virtual void InitializeDiffStyles()
    {
      var brush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(93, 132, 93)) : new SolidColorBrush(Color.FromRgb(133, 163, 133));

      var innerBrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(53, 101, 53)) : new SolidColorBrush(Color.FromRgb(174, 193, 174));

      NewNodesStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(brush, 5), innerBrush);

      var fadedbrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(73, 117, 73)) : new SolidColorBrush(Color.FromRgb(143, 170, 143));

      var emptyBrush = new SolidColorBrush(Colors.Transparent);

      FadedNewNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(fadedbrush, 5), emptyBrush);

      var fadedRbrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(163, 101, 101)) : new SolidColorBrush(Color.FromRgb(198, 161, 161));

      FadedRemovedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(fadedRbrush, 5), emptyBrush);

      var brushh = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(113, 147, 113)) : new SolidColorBrush(Color.FromRgb(83, 124, 83));

      var newEdgeStyle = new PolylineEdgeStyle(new Pen(brushh, 3) { DashStyle = DashStyles.Dot });
      newEdgeStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brushh, 2), brushh, 2);
      NewEdgesStyle = newEdgeStyle;

      var removedBrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(173, 118, 118)) : new SolidColorBrush(Color.FromRgb(183, 135, 135));

      var removedBrush2 = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(152, 84, 84)) : new SolidColorBrush(Color.FromRgb(214, 186, 186));

      RemovedNodesStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(removedBrush, 5), removedBrush2);
      var removedEdgeBrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(183, 135, 135)) : new SolidColorBrush(Color.FromRgb(152, 84, 84));

      var removedEdgeStyle = new PolylineEdgeStyle(new Pen(removedEdgeBrush, 4));
      removedEdgeStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(removedEdgeBrush, 2), removedEdgeBrush, 2);
      RemovedEdgesStyle = removedEdgeStyle;

      var newNodeBrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(174, 193, 174)) : new SolidColorBrush(Color.FromRgb(53, 101, 53));
      NewNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30, System.Drawing.FontStyle.Bold)), 30, newNodeBrush);

      var removedNodeBrush = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(255, 255, 255)) : new SolidColorBrush(Color.FromRgb(152, 84, 84));
      RemovedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30, System.Drawing.FontStyle.Bold)), 30, removedNodeBrush);
    }

    /// <summary>
    /// Resolves the name of FamilyName's font; the font itself is disposed at once.
    /// </summary>
    private string GetFontName(float size, System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular)
    {
      using (var font = new System.Drawing.Font(FamilyName, size, style))
        return font.Name;
    }

    /// <summary>
    /// Item labels are bold at size 30 and group labels regular at size 40 in DimGray for both
    /// themes; the other label styles are size 30 with theme-dependent brushes.
    /// </summary>
    protected virtual void InitializeLabelsStyle()
    {
      var brushFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(178, 178, 178)) : new SolidColorBrush(Color.FromRgb(0, 0, 0));
      ItemNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30, System.Drawing.FontStyle.Bold)), 30, brushFont);
      GroupNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(40)), 40, Brushes.DimGray);

      var highlightedFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(0, 0, 0)) : new SolidColorBrush(Color.FromRgb(255, 255, 255));
      HighlightedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, highlightedFont);

      var highlightedNewFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(0, 0, 0)) : new SolidColorBrush(Color.FromRgb(255, 255, 255));
      HighlightedNewNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, highlightedNewFont);

      var highlightedRemovedFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(0, 0, 0)) : new SolidColorBrush(Color.FromRgb(255, 255, 255));
      HighlightedRemovedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, highlightedRemovedFont);

      var fadedFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(127, 127, 127)) : new SolidColorBrush(Color.FromRgb(76, 76, 76));
      FadedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, fadedFont);

      var fadedNewFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(93, 132, 93)) : new SolidColorBrush(Color.FromRgb(113, 147, 113));
      FadedNewNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, fadedNewFont);

      var fadedRemovedFont = myIsDarkTheme ? new SolidColorBrush(Color.FromRgb(173, 118, 118)) : new SolidColorBrush(Color.FromRgb(183, 135, 135));
      FadedRemovedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30, fadedRemovedFont);
    }

    /// <summary>
    /// Edge Styles
    /// </summary>
    protected virtual void InitializeEdgeStyle()
    {
      // DefaultEdgeStyle is also installed as the full graph's edge default, which the base
      // GetEdgeStyle returns for every edge; FadeEdge uses FadedEdgesStyle, and HighlightEdge
      // widens whichever style GetEdgeStyle returns.
      var brush = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(147, 147, 147)) : new SolidColorBrush(Color.FromRgb(76, 76, 76));
      var brushh = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(94, 94, 94)) : new SolidColorBrush(Color.FromRgb(147, 147, 147));
      var defEdgeStyle = new PolylineEdgeStyle(new Pen(brush, 5));
      defEdgeStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brush, 1), brush, 0, 2);
      DefaultEdgeStyle = defEdgeStyle;
      FullGraph.EdgeDefaults.Style = defEdgeStyle;
      var defEdgeStyle2 = new PolylineEdgeStyle(new Pen(brushh, 3));
      defEdgeStyle2.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brushh, 1), brushh, 0, 2);
      FadedEdgesStyle = defEdgeStyle2;
      var unsuedEdgeStyle = new PolylineEdgeStyle(new Pen(brush, 3) { DashStyle = DashStyles.Dot });
      unsuedEdgeStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brush, 1), Brushes.Transparent, 2);
      UnusedEdgeStyle = unsuedEdgeStyle;
      var outputStyle = new PolylineEdgeStyle(new Pen(brush, 3));
      outputStyle.TargetArrow = DefaultArrow.Create(ArrowType.Triangle, new Pen(brush, 1), brush, 0, 2);
      OutputEdgeStyle = outputStyle;
      var fadedOutputStyle = new PolylineEdgeStyle(new Pen(brushh, 3));
      fadedOutputStyle.TargetArrow = DefaultArrow.Create(ArrowType.Triangle, new Pen(brushh, 1), brushh, 0, 2);
      FadedOutputEdgeStyle = fadedOutputStyle;
      var brushGreen = Brushes.Green;
      var pathStyle = new PolylineEdgeStyle(new Pen(brushGreen, 3) { DashStyle = DashStyles.Dot });
      pathStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brushGreen, 2), brushGreen, 2);
      PathEdgesStyle = pathStyle;
      var darkBrushGreen = Brushes.DarkSeaGreen;

      var fadedPathStyle = new PolylineEdgeStyle(new Pen(darkBrushGreen, 3) { DashStyle = DashStyles.Dot });
      fadedPathStyle.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(darkBrushGreen, 2), darkBrushGreen, 2);
      FadedPathStyle = fadedPathStyle;
      var unusedFaded = new PolylineEdgeStyle(new Pen(brushh, 3) { DashStyle = DashStyles.Dot });
      unusedFaded.TargetArrow = DefaultArrow.Create(ArrowType.OpenTriangle, new Pen(brushh, 1), Brushes.Transparent, 2);
      UnusedFadedEdgeStyle = unusedFaded;
      var selectionEdge = new PolylineEdgeStyle(new Pen(Brushes.CornflowerBlue, 5));
      selectionEdge.TargetArrow = DefaultArrow.Triangle;
      SelectedEdgeStyle = selectionEdge;
    }

    /// <summary>
    /// The base GetNodeStyle returns RegularItemNodeStyle, HighlightNode uses HighlightedNodeStyle,
    /// and DimAllExcept uses FadedNodeStyle through FadeNode.
    /// </summary>
    protected virtual void InitializeItemNodesStyle()
    {
      var brush = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(96, 110, 115)) : new SolidColorBrush(Color.FromRgb(142, 161, 168));
      var brushh = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(62, 79, 85)) : new SolidColorBrush(Color.FromRgb(175, 189, 193));
      RegularItemNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(brush, 5), brushh);

      var brush2 = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(118, 131, 135)) : new SolidColorBrush(Color.FromRgb(122, 145, 152));
      var brush2h = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(118, 131, 135)) : new SolidColorBrush(Color.FromRgb(122, 145, 152));
      HighlightedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(brush2h, 5), brush2);
      var brush3 = new SolidColorBrush(Colors.Transparent);
      var brush3h = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(96, 110, 115)) : new SolidColorBrush(Color.FromRgb(142, 161, 168));
      FadedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(brush3h, 5), brush3);
    }

    /// <summary>
    /// Sets up a browse-oriented editor: no node, edge or bend creation, left drag pans the
    /// viewport, keyboard shortcuts expand, collapse, undo, redo and delete, hovering drives
    /// highlighting, and a finished drag reroutes edges. Handlers are attached through Lifetime
    /// brackets, so they are detached when the lifetime ends.
    /// </summary>
    internal protected virtual void InitializeInputMode()
    {
      // Hover highlighting runs after a 100 ms grouping interval. The undo and redo events get no
      // handler here and are exposed through UndoEvent and RedoEvent.
      myItemHoveredEvent = myLocks.GroupingEvents[Rgc.Invariant].CreateEvent(Lifetime, "ArchitectureGraphHighlightHovered", TimeSpan.FromMilliseconds(100), HighlightHovered);
      myRedoEvent = myLocks.GroupingEvents[Rgc.Invariant].CreateEvent(Lifetime, "ArchitectureGraphRedoEvent", TimeSpan.FromMilliseconds(400), null);
      myUndoEvent = myLocks.GroupingEvents[Rgc.Invariant].CreateEvent(Lifetime, "ArchitectureGraphUndoEvent", TimeSpan.FromMilliseconds(400), null);
      ItemDeletedSignal = new JetBrains.DataFlow.Signal<ICollection<IDiagramGraphElement>>("graph item deleted signal");
      NodeReparented = new JetBrains.DataFlow.Signal<ReparentingDataClass>("graph reparenting signal");
      myInputMode.NodeCreationAllowed = false;
      myInputMode.EdgeCreationAllowed = false;
      GraphControl.MaximumZoom = 5f;
      GraphControl.MinimumZoom = 0.03f;
      myInputMode.ShowHandleItems = GraphItemTypes.None;
      myInputMode.BendCreationAllowed = false;
      GraphControl.AnimateScrollCommands = false;

      // The context assigned further down replaces this one, so the settings left in effect have
      // both MovePorts and OrthogonalEdgeEditing on.
      if (myInputMode.OrthogonalEdgeEditingContext == null)
      {
        myInputMode.OrthogonalEdgeEditingContext = new OrthogonalEdgeEditingContext
        {
          MovePorts = false,
          OrthogonalEdgeEditing = false
        };
      }

      ((IConcurrentInputMode)myInputMode.MarqueeSelectionInputMode).Enabled = false;
      myInputMode.DefaultCursor = Cursors.Hand;
      // Nodes and edges are not deletable through the input mode; the Delete key goes to the
      // keyboard handler, which only fires ItemDeletedSignal.
      myInputMode.DeletableItems = GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Bend;

      myInputMode.MoveViewportModePriority = 50;

      // Left press, drag and release are bound to viewport panning.
      myInputMode.MoveViewportInputMode.DraggedRecognizer = Mouse2DEvents.MouseLeftDragged;
      myInputMode.MoveViewportInputMode.PressedRecognizer = Mouse2DEvents.MouseLeftPressed;
      myInputMode.MoveViewportInputMode.ReleasedRecognizer = Mouse2DEvents.MouseLeftReleased;
      myInputMode.ShowHandleItems = GraphItemTypes.None;
      myInputMode.LabelEditableItems = GraphItemTypes.Node;
      myInputMode.SelectableItems = GraphItemTypes.All;
      Lifetime.AddBracket(() => GraphControl.MouseRightButtonDown += GraphControl_MouseRightButtonDown,
                          () => GraphControl.MouseRightButtonDown -= GraphControl_MouseRightButtonDown);
      var keyboardInputMode = new KeyboardInputMode();
      // Ctrl+Down, Ctrl+Right and their Shift variants expand selected groups; Ctrl+Up and
      // Ctrl+Left collapse them; Ctrl+Y and Ctrl+Z fire the redo and undo events.
      keyboardInputMode.AddHandler(new KeyGesture(Key.Down, ModifierKeys.Control), ExpandItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Down, ModifierKeys.Control | ModifierKeys.Shift), ExpandItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Right, ModifierKeys.Control | ModifierKeys.Shift), ExpandItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Y, ModifierKeys.Control), Redo);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Z, ModifierKeys.Control), Undo);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Right, ModifierKeys.Control), ExpandItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Up, ModifierKeys.Control), CollapseItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Left, ModifierKeys.Control), CollapseItem);
      keyboardInputMode.AddHandler(new KeyGesture(Key.Delete), Delete);
      myInputMode.KeyboardInputMode = keyboardInputMode;
      // A full debounced layout is requested once the control raises Initialized.
      Lifetime.AddBracket(() => GraphControl.Initialized += GraphControl_Loaded,
                          () => GraphControl.Initialized -= GraphControl_Loaded);


      var hoverInputMode = new ItemHoverInputMode
      {
        HoverItems = GraphItemTypes.Node | GraphItemTypes.Edge
      };
      Lifetime.AddBracket(() => hoverInputMode.ItemHover += HoverInputModeOnItemHover, () => hoverInputMode.ItemHover -= HoverInputModeOnItemHover);
      // Added as a concurrent mode, so hover events are reported while the editor's other modes
      // stay active.
      myInputMode.AddConcurrent(hoverInputMode);
     
      myInputMode.OrthogonalEdgeEditingContext =
        new OrthogonalEdgeEditingContext
        {
          MovePorts = true,
          OrthogonalEdgeEditing = true
        };
      Lifetime.AddBracket(() => myInputMode.MoveInputMode.DragFinished += LayoutAfterDragging, () => myInputMode.MoveInputMode.DragFinished -= LayoutAfterDragging);
      GraphControl.ClipboardEnabled = false;
      Lifetime.AddBracket(() => myInputMode.QueryItemToolTip += QueryItemToolTip, () => myInputMode.QueryItemToolTip -= QueryItemToolTip);
      // Dragging a node onto another parent is allowed and is handled by the handler set in
      // InitializeReparentingHandler.
      myInputMode.ReparentNodesAllowed = true;
      InitializeReparentingHandler();
      myInputMode.NodeCreationAllowed = false;
      GraphControl.VerticalScrollBarPolicy = ScrollBarVisibility.Hidden;
      GraphControl.HorizontalScrollBarPolicy = ScrollBarVisibility.Hidden;
      // The mode is installed only after all of its settings are made.
      GraphControl.InputMode = myInputMode;
      // These two subscriptions keep mySelection, which the Selection property exposes, in step
      // with the control's selection.
      Lifetime.AddBracket(() => GraphControl.Selection.ItemSelected += GraphControl_SelectionChanged, () => GraphControl.Selection.ItemSelected -= GraphControl_SelectionChanged);
      Lifetime.AddBracket(() => GraphControl.Selection.ItemDeselected += Selection_ItemDeselected, () => GraphControl.Selection.ItemDeselected -= Selection_ItemDeselected);
    }

    private void Selection_ItemDeselected(object source, ItemEventArgs<IModelItem> evt)
    {
      mySelection.SetSelected(evt.Item, false);
    }

    private void GraphControl_SelectionChanged(object sender, ItemEventArgs<IModelItem> evt)
    {
      mySelection.SetSelected(evt.Item, true);
    }

    private void GraphControl_Loaded(object sender, EventArgs eventArgs)
    {
      RefreshLayoutAll();
    }

    protected virtual void InitializeReparentingHandler()
    {
      myInputMode.ReparentNodeHandler = new MyReparentNodeHandler();
    }

    private void LayoutAfterDragging(object sender, InputModeEventArgs e)
    {
      // After a drag, the edges at the selected nodes and at their children are rerouted by a
      // partial layout.
      LayoutEdgesAtNodes(e.Context.GetGraphSelection().SelectedNodes.AsList());
    }

    private void Redo(object sender, EventArgs e)
    {
      // Only fires the event; the redo itself belongs to whoever handles RedoEvent.
      RedoEvent.FireIncoming();
    }

    private void Undo(object sender, EventArgs e)
    {
      UndoEvent.FireIncoming();
    }

    /// <summary>
    /// Builds the hovered item's neighbourhood: for a node, the node itself, its outgoing edges and
    /// their target nodes; for an edge, the edge and both end nodes. Neighbours other than the
    /// hovered item get their regular styles back, so the hovered item keeps its highlight, and
    /// everything outside the set is faded.
    /// </summary>
    private void HighlightHovered()
    {
      if (myHoveredModelItem == null)
        return;
      var affectedItems = new JetHashSet<IModelItem>();
      var node = myHoveredModelItem as INode;
      if (node != null)
      {
        affectedItems.Add(node);
        foreach (var edge in GraphControl.Graph.EdgesAt(node, AdjacencyTypes.Outgoing))
        {
          affectedItems.Add(edge);
          var faNode = edge.TargetPort.Owner as INode;
          affectedItems.Add(faNode);
        }
      }

      var edg = myHoveredModelItem as IEdge;
      if (edg != null)
      {
        affectedItems.Add(edg);
        var targetNode = edg.TargetPort.Owner as INode;
        if (targetNode != null)
          affectedItems.Add(targetNode);
        var sourceNode = edg.SourcePort.Owner as INode;
        if (sourceNode != null)
          affectedItems.Add(sourceNode);
      }

      IEnumerable<IModelItem> dimItems;
      if (node != null)
        dimItems = affectedItems.Except(node);
      else
        dimItems = affectedItems.Except(edg);
      RefreshStyles(dimItems);
      DimAllExcept(affectedItems);
    }

    /// <summary>
    /// Fades every node and edge of the displayed graph that is outside the set, except nodes
    /// tagged as view-model groups, which keep their style.
    /// </summary>
    private void DimAllExcept(JetHashSet<IModelItem> exclusionSet)
    {
      foreach (var node in GraphControl.Graph.CollectionModel)
      {
        if (!exclusionSet.Contains(node))
        {
          if (node is INode item)
          {
            if (!(item.Tag is IDiagramGroupNode))
            {
              FadeNode(item);
            }
          }

          if (node is IEdge edge1)
          {
            FadeEdge(edge1);
          }
        }
      }
    }

    protected virtual void FadeNode(INode node)
    {
      GraphControl.Graph.SetStyle(node, FadedNodeStyle);
      foreach (ILabel label in node.Labels)
      {
        GraphControl.Graph.SetStyle(label, FadedNodeLabelStyle);
      }
    }

    /// <summary>
    /// Dummy edges of the folding view keep their style.
    /// </summary>
    protected virtual void FadeEdge([NotNull] IEdge edge)
    {
      if (!myCurrentFoldingGraph.IsDummy(edge))
        GraphControl.Graph.SetStyle(edge, FadedEdgesStyle); //setting faded style
    }

    /// <summary>
    /// A right-click selects what was hit before showing the menu. A label or port selects its
    /// owner, an already selected item keeps the current multi-selection, any other item replaces
    /// the selection, and a hit on no model item clears it. A click that hits no canvas object
    /// shows no menu.
    /// </summary>
    private void GraphControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      var point = e.GetPosition(GraphControl);
      // Hit testing uses world coordinates, while the menu is placed at the point relative to the
      // control.
      var worldPoint = GraphControl.ToWorldCoordinates(new PointD(point.X, point.Y));
      // The event is marked handled before the hit test, so it stops here even when nothing is
      // hit.
      e.Handled = true;
      var canvasObject = GraphControl.GetCanvasObject(new PointD(worldPoint.X, worldPoint.Y));
      if (canvasObject == null)
        return;
      IModelItem itemToSelect = null;
      if (canvasObject.UserObject is INode node)
        itemToSelect = node;
      if (canvasObject.UserObject is ILabel label)
        itemToSelect = label.Owner;
      if (canvasObject.UserObject is IPort port)
        itemToSelect = port.Owner;
      if (canvasObject.UserObject is IEdge edge)
        itemToSelect = edge;
      if (itemToSelect != null)
      {
        if (!GraphControl.Selection.Contains(itemToSelect))
          GraphControl.Selection.Clear();
        GraphControl.Selection.SetSelected(itemToSelect, true);
      }
      else
      {
        GraphControl.Selection.Clear();
      }

      ShowContextMenu(point);
    }

    /// <summary>
    /// A null group id from GetContextActionMenu suppresses the menu; otherwise showing it is
    /// executed or queued under Lifetime.
    /// </summary>
    protected virtual void ShowContextMenu(Point position)
    {
      string sActionGroupId = GetContextActionMenu();
      if (sActionGroupId == null)
        return;
      myLocks.ExecuteOrQueue(Lifetime, "ShowPopupMenu", () => myActionBarManager.ShowPopupMenuInAvalonElement(Lifetime,
                 myLocks, this.GraphControl, sActionGroupId, new Point(position.X, position.Y)));
    }

    [CanBeNull]
    protected virtual string GetContextActionMenu()
    {
      return "BaseDiagramContextMenu";
    }

    /// <summary>
    /// Ignored during a layout. The work runs or is queued under a read lock. Hovering empty space
    /// or a group clears the hover state and restores regular styles; the RefreshStyles call only
    /// does its work because the hover item was just cleared.
    /// </summary>
    private void HoverInputModeOnItemHover(object sender, MouseHoverEventArgs args)
    {
      if (myIsLayouting)
        return;
      myLocks.ExecuteOrQueueReadLock(Lifetime, "OnHover", () =>
      {
        if (args.Item == null || args.Item.Tag is IDiagramGroupNode)
        {
          myHoveredModelItem = null;
          // When HighlightHovered runs after this, it returns at once because the hover item is
          // now null.
          myItemHoveredEvent.FireIncomingDontProlongate();
          RefreshStyles();
          GraphControl.Invalidate();
          return;
        }

        ProcessEdgeHover(args);
        ProcessNodeHover(args);
        GraphControl.Invalidate();
      });
    }

    /// <summary>
    /// Highlights a newly hovered edge, and restores the edge the mouse has left together with its
    /// two end nodes.
    /// </summary>
    protected virtual void ProcessEdgeHover(MouseHoverEventArgs args)
    {
      if (myIsLayouting)
        return;
      var edge = args.Item as IEdge;
      if (edge != null)
      {
        GraphControl.Cursor = Cursors.Hand;
        myHoveredModelItem = edge;
        HighlightEdge(edge);
        myItemHoveredEvent.FireIncoming();
      }

      var oldEdge = args.OldItem as IEdge;
      if (oldEdge != null)
      {
        // The old edge can already be gone from the graph after a diff. In that case no restyle
        // is attempted. The hover state is cleared only while it still points to the old edge.
        if (myHoveredModelItem == oldEdge)
          myHoveredModelItem = null;
        if (!GraphControl.Graph.Contains(oldEdge))
          return;
        var edgeTag = oldEdge.Tag as IDiagramGraphEdge;
        var style = GetEdgeStyle(edgeTag, oldEdge);
        GraphControl.Graph.SetStyle(oldEdge, style);
        var target = oldEdge.TargetPort.Owner as INode;
        if (target != null)
        {
          var diagramGraphNode = target.Tag as IDiagramGraphNode;
          RefreshNodeAndLabelsStyle(diagramGraphNode, target);
        }

        var source = oldEdge.SourcePort.Owner as INode;
        if (source != null)
        {
          var targetNodeStyle = GetNodeStyle(source.Tag as IDiagramGraphNode, target);
          GraphControl.Graph.SetStyle(source, targetNodeStyle);
        }
      }
    }

    /// <summary>
    /// Group nodes are skipped entirely. For other nodes, the node style and the style of each
    /// label still in the displayed graph are taken from the overridable getters, and then the node
    /// is resized to fit its labels.
    /// </summary>
    protected virtual void RefreshNodeAndLabelsStyle(IDiagramGraphElement diagramGraphNode, INode targetNode)
    {
      if (diagramGraphNode is IDiagramGroupNode)
        return;
      var nodeStyle = GetNodeStyle(diagramGraphNode, targetNode);
      GraphControl.Graph.SetStyle(targetNode, nodeStyle);
      foreach (var label in targetNode.Labels)
      {
        if (GraphControl.Graph.Contains(label))
        {
          var nodeLabelStyle = GetNodeLabelStyle(diagramGraphNode, label);
          GraphControl.Graph.SetStyle(label, nodeLabelStyle);
        }
      }

      SetNodeSize(diagramGraphNode, targetNode);
    }

    /// <summary>
    /// The size is the widest label plus 100 by the tallest label plus 50, set on the full graph at
    /// the current position. Example: labels of 220 × 40 and 180 × 36 give 320 × 90. A node without
    /// labels makes Max throw, so CreateNodeOrGroup adds the label before calling this.
    /// </summary>
    protected virtual void SetNodeSize(IDiagramGraphElement diagramGraphNode, INode targetNode)
    {
      var highestWidth = targetNode.Labels.Max(label1 => label1.Layout.Width);
      var heighestWidth = targetNode.Labels.Max(label1 => label1.Layout.Height);
      var width = highestWidth + 100;
      var height = heighestWidth + 50;
      FullGraph.SetBounds(targetNode, new RectD(targetNode.Layout.X, targetNode.Layout.Y, width, height));
    }


    /// <summary>
    /// Draws the edge with a clone of its regular polyline style whose pen is 2 thicker, so the
    /// 5-wide default becomes 7; the style from GetEdgeStyle itself is left unchanged. Untagged
    /// edges and styles that are not polyline styles are left alone.
    /// </summary>
    private void HighlightEdge(IEdge edge)
    {
      var dataEdge = edge.Tag as IDiagramGraphEdge;
      if (dataEdge == null)
        return;
      var baseStyle = GetEdgeStyle(dataEdge, edge) as PolylineEdgeStyle;
      if (baseStyle != null)
      {
        var pen = baseStyle.Pen.Clone();
        pen.Thickness += 2;
        var newStyle = baseStyle.Clone() as PolylineEdgeStyle;
        if (newStyle != null)
        {
          newStyle.Pen = pen;
          GraphControl.Graph.SetStyle(edge, newStyle);
        }
      }
    }

    /// <summary>
    /// Only nodes not tagged as groups become the hover item, and the cursor turns into a hand over
    /// them.
    /// </summary>
    protected virtual void ProcessNodeHover(MouseHoverEventArgs args)
    {
      if (myIsLayouting)
        return;
      var node = args.Item as INode;
      if (node != null && !(node.Tag is IDiagramGroupNode))
      {
        GraphControl.Cursor = Cursors.Hand;
        myHoveredModelItem = node;
        HighlightNode(node);
      }
    }

    /// <summary>
    /// Labels that carry a Tag keep their style; the hover event then schedules HighlightHovered
    /// for the neighbourhood.
    /// </summary>
    protected virtual void HighlightNode(INode node)
    {
      var style = GetHighlightedStyle(node);
      GraphControl.Graph.SetStyle(node, style);
      foreach (ILabel label in node.Labels)
      {
        if (label.Tag == null)
          GraphControl.Graph.SetStyle(label, HighlightedNodeLabelStyle);
      }

      myItemHoveredEvent.FireIncoming();
    }

    protected virtual INodeStyle GetHighlightedStyle(INode node)
    {
      return HighlightedNodeStyle;
    }

    /// <summary>
    /// The finally block removes every edge label from the displayed graph whether or not the
    /// export succeeded, so edge labels present at export time, for example ones an override of
    /// ShowCustom adds, do not remain. FileMode.Create overwrites an existing file, and a null
    /// control background falls back to WhiteSmoke.
    /// </summary>
    public virtual void ExportToPng(FileSystemPath path)
    {
      try
      {
        ShowCustom();
        var viewPort = GraphControl.Viewport;
        var context = new ContextConfigurator(viewPort);
        var pixelImageExporter = new PixelImageExporter(context);
        pixelImageExporter.OutputFormat = "image/png";
        pixelImageExporter.Background = GraphControl.Background ?? System.Windows.Media.Brushes.WhiteSmoke;
        pixelImageExporter.Quality = 1;
        using (var stream = new System.IO.FileStream(path.FullPath, FileMode.Create, FileAccess.Write))
        {
          pixelImageExporter.Export(GraphControl, stream);
        }
      }
      finally
      {
        var edgeLabels = GraphControl.Graph.EdgeLabels.ToList();
        foreach (var edgeLabel in edgeLabels)
          GraphControl.Graph.Remove(edgeLabel);
        GraphControl.Invalidate();
      }
    }

    protected virtual void ShowCustom()
    {
    }

    private void CollapseItem(object sender, EventArgs e)
    {
      // The selection is copied with ToList before collapsing, which changes the displayed graph;
      // only nodes tagged with a view-model group are collapsed.
      foreach (var selectedNode in Selection.SelectedNodes.ToList())
      {
        var representedItem = selectedNode.Tag as IDiagramGroupNode;
        if (representedItem != null)
        {
          myCurrentFoldingGraph.Collapse(selectedNode);
        }
      }
    }

    /// <summary>
    /// Maps the group to its full-graph node and then to its representative in the view; a group
    /// that is unmapped or has no representative is ignored. The collapse raises GroupCollapsed,
    /// and OnGroupCollapsed then relabels, resizes and lays out the graph again.
    /// </summary>
    public void CollapseItem(IDiagramGroupNode diagramGraphNode)
    {
      var assElement = myContentToJalsaTroMapper.TryGetValue(diagramGraphNode) as INode;
      if (assElement != null)
      {
        var assNode = myCurrentFoldingGraph.GetRepresentative(assElement);
        if (assNode != null)
        {
          myCurrentFoldingGraph.Collapse(assNode);
        }
      }
    }

    /// <summary>
    /// Same lookup as CollapseItem; the expansion raises GroupExpanded, which requests a full
    /// debounced layout.
    /// </summary>
    public void ExpandItem(IDiagramGroupNode diagramGraphNode)
    {
      var assElement = myContentToJalsaTroMapper.TryGetValue(diagramGraphNode) as INode;
      if (assElement != null)
      {
        var assNode = myCurrentFoldingGraph.GetRepresentative(assElement);
        if (assNode != null)
        {
          myCurrentFoldingGraph.Expand(assNode);
        }
      }
    }

    private void ExpandItem(object sender, EventArgs e)
    {
      // The selection is copied with ToList before expanding, and only nodes tagged with a
      // view-model group are expanded.
      foreach (var selectedNode in Selection.SelectedNodes.ToList())
      {
        var groupNode = selectedNode.Tag as IDiagramGroupNode;
        if (groupNode != null)
        {
          myCurrentFoldingGraph.Expand(selectedNode);
        }
      }
    }

    /// <summary>
    /// Rebuilds the full graph from the view model: plain nodes, then groups, then edges, so both
    /// endpoints are mapped before any edge is created. Edges without a target are skipped, and
    /// nesting is left to GroupGraph, which runs later in FoldGraph.
    /// </summary>
    protected void BuildJalsaTroGraph()
    {
      Assertion.AssertNotNull(ViewModelGraph, "myViewModelGraph equals null");
      // Clearing the graph does not touch the mapping dictionaries; CreateNodeOrGroup and
      // CreateEdge overwrite the entries for the same elements.
      FullGraph.Clear();
      foreach (var node in ViewModelGraph.Nodes)
      {
        CreateNodeOrGroup(node);
      }

      foreach (var node in ViewModelGraph.GroupNodes)
      {
        CreateNodeOrGroup(node);
      }

      foreach (var edge in ViewModelGraph.Edges)
      {
        if (edge.Target != null)
          CreateEdge(edge);
      }
    }


    /// <summary>
    /// Creates nothing and returns null when the target is null or either endpoint has no mapped
    /// node; otherwise the new edge is tagged with its view-model edge, styled and mapped both
    /// ways.
    /// </summary>
    protected virtual IEdge CreateEdge(IDiagramGraphEdge edge)
    {
      var startNode = myContentToJalsaTroMapper.TryGetValue(edge.Source) as INode;
      if (edge.Target == null)
        return null;
      var endNode = myContentToJalsaTroMapper.TryGetValue(edge.Target) as INode;
      if (startNode == null || endNode == null)
        return null;
      var yEdge = FullGraph.CreateEdge(startNode, endNode);
      yEdge.Tag = edge;
      var style = GetEdgeStyle(edge, yEdge);
      FullGraph.SetStyle(yEdge, style);
      myVisualMapper.SetValue(yEdge, edge);
      myContentToJalsaTroMapper[edge] = yEdge;
      return yEdge;
    }


    /// <summary>
    /// The base returns the full graph's edge default, which InitializeEdgeStyle sets to
    /// DefaultEdgeStyle; the RefreshStyles overloads keep the current style when this returns null.
    /// </summary>
    [CanBeNull]
    protected virtual IEdgeStyle GetEdgeStyle(IDiagramGraphEdge edge, IEdge yEdge)
    {
      return FullGraph.EdgeDefaults.Style;
    }

    /// <summary>
    /// Creates one full-graph node per element and sets its tag, label, style and size in that
    /// order, because sizing needs the label. A second call for the same element replaces its
    /// mapping entries, and groups are also recorded in myGroupNodes for GroupGraph.
    /// </summary>
    protected virtual INode CreateNodeOrGroup(IDiagramGraphElement node)
    {
      INode yNode;
      yNode = FullGraph.CreateNode();
      AssignTag(node, yNode);
      AddLabel(node, yNode);
      if (node is IDiagramGroupNode groupNode)
      {
          myGroupNodes[groupNode] = yNode;
      }
      var style = GetNodeStyle(node, yNode);
      // A null style from an override leaves the node with the graph's default node style.
      if (style != null)
        FullGraph.SetStyle(yNode, style);
      SetNodeSize(node, yNode);
      // Both directions are stored: view model to jalsaTro in myContentToJalsaTroMapper, and jalsaTro to
      // view model in myVisualMapper, which is exposed to the control under VisualMapperTag.
      myContentToJalsaTroMapper[node] = yNode;
      myVisualMapper.SetValue(yNode, node);
      return yNode;
    }

    protected virtual void AssignTag(IDiagramGraphElement node, INode yNode)
    {
      yNode.Tag = node;
    }

    /// <summary>
    /// Group labels use InteriorLabelModel.North and GroupNodeLabelStyle; when the group node is in
    /// the view and collapsed, its label is added through the displayed graph instead of the full
    /// graph. Other nodes get the GetNonGroupNodeName text, styled by GetNodeLabelStyle.
    /// </summary>
    protected virtual void AddLabel(IDiagramGraphElement node, INode yNode)
    {
      var graph = (IGraph)FullGraph;
      if (node is IDiagramGroupNode groupNode)
      {
        if (myCurrentFoldingGraph.Graph.Contains(yNode) && !myCurrentFoldingGraph.IsExpanded(yNode))
          graph = (IGraph)GraphControl.Graph;
        graph.AddLabel(yNode, InteriorLabelModel.North, GroupNodeLabelStyle, groupNode.Name);
        return;
      }
          var labelText = GetNonGroupNodeName(node);
      var label = FullGraph.AddLabel(yNode, labelText);
      var labelStyle = GetNodeLabelStyle(node, label);
      FullGraph.SetStyle(label, labelStyle);
    }
  /// <summary>
  /// Empty hook called from UpdateJalsaTroGraph after a new node is inserted; groupNode is null for
  /// plain nodes.
  /// </summary>
  protected virtual void CollapaseNodeIfNeeded(IDiagramGroupNode groupNode, INode yNode)
    {
    }

    protected virtual string GetNonGroupNodeName(IDiagramGraphElement node)
    {
      var labelText = node.Name;
return labelText;
    }

    protected virtual ILabelStyle GetNodeLabelStyle(IDiagramGraphElement node, ILabel label)
    {
      if (node is IDiagramGroupNode groupNode)
        return this.GroupNodeLabelStyle;
      return ItemNodeLabelStyle;
    }

    protected virtual INodeStyle GetNodeStyle(IDiagramGraphElement diagramNode, INode yNode)
    {
      return RegularItemNodeStyle;
    }


    /// <summary>
    /// Registers myVisualMapper on the displayed graph under VisualMapperTag, so it must run after
    /// FoldGraph has assigned GraphControl.Graph.
    /// </summary>
    private void InitGraphMappers()
    {
      if (FullGraph != null)
        GraphControl.Graph.MapperRegistry.AddMapper(VisualMapperTag, myVisualMapper);
    }

    /// <summary>
    /// Returns full-graph nodes, not their view representatives, for new elements that are already
    /// mapped; edges and unmapped elements are skipped.
    /// </summary>
    internal IEnumerable<INode> GetAffectedNodes(GraphDiff graphDiff)
    {
      List<INode> nodes = new List<INode>();
      foreach (var diffelement in graphDiff.NewElements)
      {
        if (myContentToJalsaTroMapper.ContainsKey(diffelement))
        {
          var element = myContentToJalsaTroMapper[diffelement] as INode;
          if (element != null)
            nodes.Add(element);
        }
      }

      return nodes;
    }

    /// <summary>
    /// Uses whatever nodes are queued; when the queue is empty, the debounced run does a full
    /// layout.
    /// </summary>
    public virtual void RefreshLayoutIncremental()
    {
      myDoLayoutGroupingEvent.FireIncoming();
    }

    /// <summary>
    /// Clears the queue first, so the debounced run takes the full-layout path.
    /// </summary>
    public virtual void RefreshLayoutAll()
    {
      myIncrementalNodes.Clear();
      myDoLayoutGroupingEvent.FireIncoming();
    }

    /// <summary>
    /// Collapses every group node in the view and then lays out at once instead of through the
    /// debounced event. The ToList copy is needed because collapsing changes the node set, and each
    /// collapse also runs OnGroupCollapsed, which requests another debounced layout.
    /// </summary>
    public void CollapseAll()
    {
      foreach (var node in GraphControl.Graph.Nodes.ToList())
      {
        if (myCurrentFoldingGraph.Graph.Contains(node))
        {
          var diagramGraphNode = node.Tag as IDiagramGroupNode;
          if (diagramGraphNode != null)
          {
            myCurrentFoldingGraph.Collapse(node);
          }
        }
      }

      LayoutAll();
    }

    /// <summary>
    /// Each group in the view is expanded together with all its nested groups, and the graph is
    /// then laid out at once; every expansion also requests a debounced full layout through
    /// OnGroupExpanded.
    /// </summary>
    public void ExpandAll()
    {
      foreach (var node in GraphControl.Graph.Nodes.ToList())
      {
        var diagramGraphNode = node.Tag as IDiagramGroupNode;
        if (diagramGraphNode != null)
        {
          ExpandNodeRecursive(node);
        }
      }

      LayoutAll();
    }

    /// <summary>
    /// Flattens each selected node into its leaf view-model nodes through GetNestedItemsRecursive.
    /// The results are not deduplicated, so selecting a group and one of its leaves returns that
    /// leaf twice.
    /// </summary>
    public ICollection<IDiagramGraphNode> GetSelectedLeafNodes()
    {
      LocalList<IDiagramGraphNode> resultList = new LocalList<IDiagramGraphNode>();
      foreach (var selectedYElement in Selection.SelectedNodes)
      {
        var diagramGraphNode = selectedYElement.Tag as IDiagramGraphElement;
        if (diagramGraphNode != null)
          resultList.AddRange(GetNestedItemsRecursive(diagramGraphNode));
      }

      return resultList.ResultingList();
    }

    /// <summary>
    /// Return all the selected elements. 
    /// </summary>
    /// <returns>any diagram graph elements.</returns>
    public virtual ICollection<IDiagramGraphElement> GetSelectedElements()
    {
      // Walks every kind of selected item, including labels and bends, and returns only those
      // tagged with a view-model element.
      LocalList<IDiagramGraphElement> elements = new LocalList<IDiagramGraphElement>();
      foreach (var selectedYElement in Selection)
      {
        IDiagramGraphElement diagramGraphNode = selectedYElement.Tag as IDiagramGraphElement;
        if (diagramGraphNode != null)
        {
          elements.Add(diagramGraphNode);
        }
      }

      return elements.ResultingList();
    }

    /// <summary>
    /// The base layouter does an incremental hierarchic layout from left to right, with orthogonal
    /// routing and layering that takes groups into account.
    /// </summary>
    protected virtual void InitializeLayouters()
    {
      myLayouters.Clear();
      var hierarchicLayouter = new IncrementalHierarchicLayouter
      {
        LayoutOrientation = zaldaNia.jalsaTro.Layout.LayoutOrientation.LeftToRight,
        OrthogonalRouting = true,
        RecursiveGroupLayering = true,
        MinimumLayerDistance = 40,
        EdgeToEdgeDistance = 10,
        NodeToEdgeDistance = 20,
        NodePlacer = new SimplexNodePlacer
        {
          StraightenEdges = true,
          BaryCenterMode = true,
        }
      };

      myLayouters.Add(hierarchicLayouter);
    }

    /// <summary>
    /// Sets myIsLayouting, computes the layout on the displayed graph, and then Align animates it.
    /// The flag is cleared only in the animation's FinishHandler, so hovering and partial layouts
    /// stay suppressed until the animation ends.
    /// </summary>
    protected virtual void LayoutAll()
    {
      myIsLayouting = true;
      myLayouters[LayoutIndex].DoLayout(GraphControl.Graph);
      Align(myLayouters[LayoutIndex]);
    }

    /// <summary>
    /// Reroutes only the edges at the given nodes and at their direct children: it flags them for a
    /// PartialLayouter, runs it synchronously, and then unflags them, leaving node flags untouched.
    /// The mapper is fetched from the displayed graph, which is the folding view graph where
    /// CreateMappers registered it. Does nothing while another layout is running.
    /// </summary>
    public virtual void LayoutEdgesAtNodes(List<INode> affectedNodes)
    {
      if (myIsLayouting)
        return;
      var affectedEdges = new JetHashSet<IEdge>();
      var partialEdgeMapper = GraphControl.Graph.MapperRegistry.GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);
      foreach (var node in affectedNodes)
      {
        affectedEdges.AddRange(GraphControl.Graph.EdgesAt(node));
        IEnumerable<INode> children = myCurrentFoldingGraph.Hierarchy.GetChildren(node);
        foreach (var child in children)
        {
          affectedEdges.AddRange(GraphControl.Graph.EdgesAt(child));
        }
      }

      foreach (var affectedEdge in affectedEdges)
      {
        partialEdgeMapper[affectedEdge] = true;
      }
      var partialLayouter = new PartialLayouter
      {
        ConsiderNodeAlignment = true,
        AllowMirroring = true,
        MinimalNodeDistance = 10,
        EdgeRoutingStrategy = EdgeRoutingStrategy.OrthogonalRouting,
        LayoutOrientation = zaldaNia.jalsaTro.Layout.Partial.LayoutOrientation.LeftToRight
      };
      myIsLayouting = true;
      partialLayouter.DoLayout(GraphControl.Graph);
      foreach (var affectedEdge in affectedEdges)
      {
        partialEdgeMapper[affectedEdge] = false;
      }
      myIsLayouting = false;
      GraphControl.UpdateContentRect();
    }

    /// <summary>
    /// Runs the layouter again through a LayoutExecutor that animates for 200 ms with 30-unit
    /// insets and a moving viewport; its FinishHandler clears myIsLayouting.
    /// </summary>
    protected virtual void Align(ILayouter layouter)
    {
      var executor = new LayoutExecutor(GraphControl, layouter)
      {
        Duration = TimeSpan.FromMilliseconds(200),
        TargetBoundsInsets = new InsetsD(30),
        AnimateViewport = true
      };
      executor.FinishHandler += (a, b) => { myIsLayouting = false; };

      executor.Start();
      GraphControl.UpdateContentRect();
    }

    /// <summary>
    /// Collects the leaf (non-group) nodes under an element: a group recurses into each nested
    /// element, a leaf yields itself, and anything else, such as an edge, yields nothing. Example:
    /// a group G with leaf A and subgroup H holding leaf B gives [A, B].
    /// </summary>
    public ICollection<IDiagramGraphNode> GetNestedItemsRecursive(IDiagramGraphElement element)
    {
      LocalList<IDiagramGraphNode> nestedElementsResult = new LocalList<IDiagramGraphNode>();
      if (element is IDiagramGroupNode diagramGroupNode)
      {
        foreach (var child in diagramGroupNode.NestedElements)
        {
          ICollection<IDiagramGraphNode> nestedElements = GetNestedItemsRecursive(child);
          nestedElementsResult.AddRange(nestedElements);
        }
      }

      if (element is IDiagramGraphNode diagramGraphNode)
      {
        if (!(diagramGraphNode is IDiagramGroupNode))
        {
          nestedElementsResult.Add(diagramGraphNode);
        }  
      }

      return nestedElementsResult.ResultingList();
    }

    /// <summary>
    /// Only the signal is fired; this method removes nothing from the graph.
    /// </summary>
    private void Delete(object sender, EventArgs e)
    {
      var selected = this.GetSelectedElements();
      ItemDeletedSignal.Fire(selected);
    }

    /// <summary>
    /// Expands a node before walking its children, so nested groups are expanded parent first.
    /// </summary>
    private void ExpandNodeRecursive(INode selectedNode)
    {
      myCurrentFoldingGraph.Expand(selectedNode);
      IEnumerable<INode> children = myCurrentFoldingGraph.Hierarchy.GetChildren(selectedNode);
      foreach (var child in children)
      {
        if (child.Tag is IDiagramGroupNode)
        {
          ExpandNodeRecursive(child);
        }
      }
    }

    /// <summary>
    /// Replaces the control selection with the mapped items of the given elements, skipping
    /// unmapped elements. The mapped values are full-graph items and are used without
    /// GetRepresentative.
    /// </summary>
    public void Select(IEnumerable<IDiagramGraphElement> graphElements)
    {
      GraphControl.Selection.Clear();
      foreach (var node in graphElements)
      {
        var yNode = myContentToJalsaTroMapper.TryGetValue(node);
        if (yNode != null)
        {
          GraphControl.Selection.SetSelected(yNode, true);
        }
      }
    }

    /// <summary>
    /// Queues the view representatives of the diff's new elements, replacing any earlier queue, and
    /// requests a debounced layout.
    /// </summary>
    public void QueueIncrementalLayout(GraphDiff diff, int previousNodesCount)
    {
      List<INode> addedNodes = new List<INode>();
      foreach (var newElement in diff.NewElements)
      {
        var item = myContentToJalsaTroMapper.TryGetValue(newElement);
        if (item != null)
        {
          var node = myCurrentFoldingGraph.GetRepresentative(item) as INode;
          if (node != null)
            addedNodes.Add(node);
        }
      }

      myIncrementalNodes = addedNodes;

      // RefreshLayoutIncremental fires the event without clearing myIncrementalNodes, so
      // RefreshLayoutInternal takes the incremental path for the nodes assigned just above.
      RefreshLayoutIncremental();
    }

    /// <summary>
    /// Incremental layout for the queued nodes, falling back to a full layout when more than 150
    /// are queued. Queued nodes get layer hints, and every edge at them or at their children gets a
    /// sequence hint. The result is morphed over 0.8 s, and the morph callback removes the hints
    /// mapper and clears myIsLayouting.
    /// </summary>
    protected virtual void LayoutIncrementalInternal()
    {
      if (myIsLayouting)
        return;
      if (myIncrementalNodes.Count > 150)
      {
        LayoutAll();
        return;
      }

      var incrementalLayouter = new IncrementalHierarchicLayouter(){OrthogonalRouting = true, RecursiveGroupLayering = true, LayoutOrientation = zaldaNia.jalsaTro.Layout.LayoutOrientation.LeftToRight}; 

      incrementalLayouter.NodePlacer = new SimplexNodePlacer
      {
        StraightenEdges = true,
        BaryCenterMode = true
      };

      // A fresh hints mapper is registered for each run and removed again in the morph callback.
      var hints = GraphControl.Graph.MapperRegistry.AddMapper<IModelItem, object>(IncrementalHierarchicLayouter.IncrementalHintsDpKey);
      var factory = incrementalLayouter.CreateIncrementalHintsFactory();
      foreach (var node in myIncrementalNodes)
      {
        hints[node] = factory.CreateLayerIncrementallyHint(node);
      }

      var edges = new JetHashSet<IEdge>();
      foreach (var node1 in myIncrementalNodes)
      {
        edges.AddRange(GraphControl.Graph.EdgesAt(node1));
        IEnumerable<INode> children = myCurrentFoldingGraph.Hierarchy.GetChildren(node1);
        foreach (var child in children)
        {
          edges.AddRange(GraphControl.Graph.EdgesAt(child));
        }
      }

      foreach (var edge in edges)
      {
        hints[edge] = factory.CreateSequenceIncrementallyHint(edge);
      }
      myIsLayouting = true;
      incrementalLayouter.LayoutMode = LayoutMode.Incremental;
      GraphControl.MorphLayout(incrementalLayouter, TimeSpan.FromSeconds(0.8), (a, b) =>
      {
        GraphControl.Graph.MapperRegistry.RemoveMapper(IncrementalHierarchicLayouter.IncrementalHintsDpKey);
        myIsLayouting = false;
      });
      myIncrementalNodes.Clear();
    }

    /// <summary>
    /// The hosting window created in InitializeControl.
    /// </summary>
    public virtual System.Windows.Controls.Control WindowControl
    {
      get
      {
        return myGraphControlWindowBase;
      }
    }

    /// <summary>
    /// The control inside that window; all display, input and layout calls go through it.
    /// </summary>
    public virtual zaldaNia.jalsaTro.UI.GraphControl GraphControl
    {
      get
      {
        return myGraphControlWindowBase.GraphControl;
      }
    }

    public IGraphSelection Selection
    {
      get
      {
        return mySelection;
      }
    }

    /// <summary>
    /// Flags the given nodes, and the edges at them and at their direct children, as partial, runs
    /// a PartialLayouter synchronously, and then resets every flag it set. Unlike
    /// LayoutEdgesAtNodes, it does not check myIsLayouting, and it flags nodes as well as edges.
    /// </summary>
    public void LayoutNodes(ICollection<INode> nodesToLayout)
    {
      var partialNodeMapper = GraphControl.Graph.MapperRegistry.GetMapper<INode, bool>(PartialLayouter.PartialNodesDpKey);
      var partialEdgeMapper = GraphControl.Graph.MapperRegistry.GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);
      var affectedEdges = new JetHashSet<IEdge>();
      foreach (var node in nodesToLayout)
      {
        affectedEdges.AddRange(GraphControl.Graph.EdgesAt(node));
        IEnumerable<INode> children = myCurrentFoldingGraph.Hierarchy.GetChildren(node);
        foreach (var child in children)
        {
          affectedEdges.AddRange(GraphControl.Graph.EdgesAt(child));
        }
      }

      foreach (var node in nodesToLayout)
      {
        partialNodeMapper[node] = true;
      }

      foreach (var affectedEdge in affectedEdges)
      {
        partialEdgeMapper[affectedEdge] = true;
      }

      var partialLayouter = new PartialLayouter
      {
        ConsiderNodeAlignment = true,
        AllowMirroring = true,
        MinimalNodeDistance = 5
      };

      myIsLayouting = true;
      partialLayouter.DoLayout(GraphControl.Graph);
      foreach (var node in nodesToLayout)
      {
        partialNodeMapper[node] = false;
      }

      foreach (var affectedEdge in affectedEdges)
      {
        partialEdgeMapper[affectedEdge] = false;
      }

      myIsLayouting = false;
      GraphControl.UpdateContentRect();
    }

    /// <summary>
    /// Empties the full, displayed and grouped graphs and all mappings, then replaces the view
    /// model with an empty SimpleDiagramGraph; the null checks let it run during teardown as well.
    /// </summary>
    public virtual void ClearGraph()
    {
      FullGraph.Clear();
      if (GraphControl != null)
        GraphControl.Graph.Clear();
      if (myGroupedGraph != null && myGroupedGraph.Graph != null)
        myGroupedGraph.Graph.Clear();
      myGroupNodes.Clear();
      myContentToJalsaTroMapper.Clear();
      myVisualMapper.Clear();
      if (myCurrentFoldingGraph != null && myCurrentFoldingGraph.Graph != null)
        myCurrentFoldingGraph.Graph.Clear();
        ViewModelGraph = new SimpleDiagramGraph();
       
      if (GraphControl != null)
        GraphControl.Invalidate();
    }
    /// <summary>
    /// Configures the single cached EdgeRouter for polyline routing of all edges: bends cost 3,
    /// crossings cost nothing, edges keep 20 apart and 30 from nodes, paths are horizontally
    /// monotonic, and the preferred segment length is 90. Each call changes and returns the same
    /// instance.
    /// </summary>
    protected EdgeRouter PolylineEdgeRouter()
    {
      EdgeRouter edgeRouter = GetEdgeRouter();
      edgeRouter.SphereOfAction = SphereOfAction.AllEdges;
      EdgeLayoutDescriptor descriptor = edgeRouter.DefaultEdgeLayoutDescriptor;
      PenaltySettings penaltySettings = descriptor.PenaltySettings;
      penaltySettings.BendPenalty = 3;
      penaltySettings.EdgeCrossingPenalty = 0;
      descriptor.MinimalEdgeToEdgeDistance = 20;
      descriptor.MinimalNodeCornerDistance = 5;
      descriptor.MinimalFirstSegmentLength = 0;
      descriptor.MinimalLastSegmentLength = 0;
      edgeRouter.MinimalNodeToEdgeDistance = 30;
      edgeRouter.Grid = null; // set to non-null if you want to restrict bend locations to grid lines
      edgeRouter.Rerouting = false;
      edgeRouter.PolylineRouting = true;
      edgeRouter.PreferredPolylineSegmentLength = 90;
      descriptor.MonotonicPathRestriction = MonotonicPathRestriction.Horizontal;
      return edgeRouter;
    }
    public void PrintCurrentTime()
    {
    }

    /// <summary>
    /// Created on first use and kept, so every PolylineEdgeRouter call configures the same router.
    /// </summary>
    private EdgeRouter GetEdgeRouter()
    {
      if (myEdgeRouter == null)
        myEdgeRouter = new EdgeRouter();
      return myEdgeRouter;
    }
    /// <summary>
    /// Rebuilds the theme flag, styles, layout event and layouters through InitializeStyles; styles
    /// already on graph items are not reapplied here, which is what RefreshStyles does.
    /// </summary>
    public void ReInitColorsAndStyles()
    {
      InitializeStyles();
    
    }

    /// <summary>
    /// These fields are static and writable, so their values are shared by all instances of this
    /// class and its subclasses.
    /// </summary>
    protected static int GroupNodeHeight = 150;
    protected static Color DarkGroupInLight = Color.FromRgb(191, 191, 191);
    protected static Color LightGroupInLight = Color.FromRgb(242, 242, 242);
    protected static Color DarkGroupInDark = Color.FromRgb(0, 0, 0);
    protected static Color LightGroupInDark = Color.FromRgb(51, 51, 51);
  }
}
