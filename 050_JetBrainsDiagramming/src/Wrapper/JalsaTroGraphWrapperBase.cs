/*
 * Mirrors an abstract diagram graph (IDiagramGraph nodes, group nodes and edges) as a jalsaTro
 * graph that can be folded, gives it theme-dependent styles, and runs layout, hover highlighting,
 * selection, keyboard commands and a context menu on top of it. The constructor creates the
 * control and calls Initialize, which builds a master graph (FullGraph) with one node per diagram
 * node or group and one edge per diagram edge whose ends are both mapped. It then groups that
 * graph and shows a folding view of it in GraphControl. Diagram elements and graph items are
 * linked both ways: myContentToJalsaTroMapper maps element to master item, and each item's Tag
 * points back to its element. UpdateJalsaTroGraph applies later diffs through these links. Layout
 * requests are batched by a grouping event into an incremental or a full layout, and myIsLayouting
 * suppresses hover and partial layouts while a layout runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.Wrapper.UI;
using JetBrains.Threading;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.IO;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Partial;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using Font = System.Drawing.Font;
using Key = System.Windows.Input.Key;
using Point = System.Windows.Point;
using FontStyle = System.Drawing.FontStyle;

namespace JetBrains.Diagramming.Wrapper {
  /// <summary>
  /// Subclasses customise behaviour through the virtual Initialize*, Get*Style and hook methods. In
  /// the base class every item node gets RegularItemNodeStyle and every edge gets the graph's
  /// default edge style.
  /// </summary>
  public class JalsaTroGraphWrapperBase {
    /// <summary>
    /// Index into myLayouters used by LayoutAll. InitializeLayouters adds exactly one layouter, so
    /// 0 is the only index that exists unless an override adds more.
    /// </summary>
    private const int LayoutIndex = 0;
    protected static int GroupNodeHeight = 150;

    /// <summary>
    /// Key under which InitGraphMappers registers myVisualMapper on the displayed graph's Tags.
    /// </summary>
    private const string VisualMapperTag = "VisualMapper";
    /// <summary>
    /// Group colours in pairs per theme. GetLevelBackgroundColor blends between the pair for the
    /// active theme, and GetLevelBorderColor uses the one nearest the background.
    /// </summary>
    protected static Color DarkGroupInLight = Color.FromRgb(191, 191, 191);
    protected static Color LightGroupInLight = Color.FromRgb(242, 242, 242);
    protected static Color DarkGroupInDark = Color.FromRgb(0, 0, 0);
    protected static Color LightGroupInDark = Color.FromRgb(51, 51, 51);


    /// <summary>
    /// Refilled by InitializeLayouters, which clears it first, so calling InitializeStyles again
    /// does not pile up layouters.
    /// </summary>
    protected readonly List<ILayoutStage> myLayouters = new List<ILayoutStage>();

    /// <summary>
    /// Configured in InitializeInputMode and then installed as GraphControl.InputMode.
    /// </summary>
    [NotNull] protected GraphEditorInputMode myInputMode = new GraphEditorInputMode();

    /// <summary>
    /// Maps each diagram element to its item in the master graph, not the displayed folding view;
    /// use myCurrentFoldingGraph.FindLocalItem to reach the visible item. CreateNodeOrGroup and
    /// CreateEdge add entries, UpdateJalsaTroGraph removes them, and ClearGraph empties the map.
    /// </summary>
    [NotNull] protected readonly
      Dictionary<IDiagramGraphElement, IModelItem> myContentToJalsaTroMapper =
        new Dictionary<IDiagramGraphElement, IModelItem>();

    /// <summary>
    /// Batches layout requests: each FireIncoming pushes RefreshLayoutInternal to 0.3 s after the
    /// latest call, so a burst of requests runs a single layout.
    /// </summary>
    protected GroupingEvent myDoLayoutGroupingEvent;

    /// <summary>
    /// Reverse map from master item to diagram element. It is exposed to the displayed graph's Tags
    /// under VisualMapperTag and becomes null once the lifetime ends.
    /// </summary>
    [NotNull] protected DefaultKeyMap<IModelItem, IDiagramGraphElement> myVisualMapper =
        new DefaultKeyMap<IModelItem, IDiagramGraphElement>();

    /// <summary>
    /// Group element to master node. GroupGraph uses it to skip groups that already have a node and
    /// to delete nodes of groups gone from the view-model.
    /// </summary>
    protected readonly Dictionary<IDiagramGroupNode, INode>
        myGroupNodes = new Dictionary<IDiagramGroupNode, INode>();

    /// <summary>
    /// Folding-view nodes that the next RefreshLayoutInternal lays out incrementally; an empty list
    /// means a full layout. QueueIncrementalLayout replaces the list, and RefreshLayoutAll and both
    /// layout paths clear it.
    /// </summary>
    protected List<INode> myIncrementalNodes = new List<INode>();

    /// <summary>
    /// Read once in each InitializeStyles run; the style builders choose their colours from it.
    /// </summary>
    private bool myIsDarkTheme;

    /// <summary>
    /// Node or edge under the mouse. While it is set, the parameterless RefreshStyles returns at
    /// once, so the hover highlight and dimming are not overwritten.
    /// </summary>
    private IModelItem myHoveredModelItem;

    /// <summary>
    /// Batches hover handling: HighlightHovered runs 100 ms after the last FireIncoming.
    /// </summary>
    protected GroupingEvent myItemHoveredEvent;

    /// <summary>
    /// Created with no action of its own in InitializeInputMode; Ctrl+Y fires it through Redo, and
    /// it is exposed as RedoEvent.
    /// </summary>
    private GroupingEvent myRedoEvent;

    /// <summary>
    /// Created with no action of its own in InitializeInputMode; Ctrl+Z fires it through Undo, and
    /// it is exposed as UndoEvent.
    /// </summary>
    private GroupingEvent myUndoEvent;

    /// <summary>
    /// Fired by the Delete key with the selected diagram elements; the key handler itself removes
    /// nothing from the graph.
    /// </summary>
    public ISignal<ICollection<IDiagramGraphElement>> ItemDeletedSignal;

    public ISignal<ReparentingDataClass> NodeReparented;

    /// <summary>
    /// Font family read by GetFontName. InitializeStyles calls InitializeFonts before
    /// InitializeLabelsStyle and InitializeDiffStyles, which need it.
    /// </summary>
    protected string FamilyName;

    /// <summary>
    /// Source of the nodes, groups and edges. ClearGraph replaces it with an empty
    /// SimpleDiagramGraph, and DisposeResources sets it to null.
    /// </summary>
    [NotNull] private IDiagramGraph myViewModelGraph;
    protected readonly Lifetime Lifetime;
    [NotNull] private GraphControlWindowBase myGraphControlWindowBase;

    /// <summary>
    /// Master graph that holds every node, group and edge, folded or not; GraphControl shows the
    /// folding view of it, not this graph.
    /// </summary>
    private readonly IGraph myFullGraph;

    /// <summary>
    /// Grouping hierarchy of myFullGraph, obtained in FoldGraph; it is null before FoldGraph runs
    /// and after disposal.
    /// </summary>
    private IGroupingSupport myGroupedGraph;

    /// <summary>
    /// Created over myFullGraph in Initialize. Its single view, myCurrentFoldingGraph, supplies
    /// GraphControl.Graph; FindLocalItem maps master to view items and FindMasterItem maps back.
    /// </summary>
    protected FoldingManager myFoldingManager;

    protected IFoldingView myCurrentFoldingGraph;

    protected IUIApplication myEnvironment;

    /// <summary>
    /// Set when a layout starts. It is cleared by Align's finish handler, by the incremental morph
    /// callback, or at the end of a partial layout. Hover handlers, LayoutEdgesAtNodes and
    /// LayoutIncrementalInternal do nothing while it is true.
    /// </summary>
    protected bool myIsLayouting = false;

    protected IActionBarManager myActionBarManager;

    /// <summary>
    /// PartialLayouter's edge flags on the displayed graph, found or created in CreateMappers. Only
    /// edges set to true are laid out, so every routine resets its marks to false afterwards.
    /// </summary>
    protected IRemovableMap<IEdge, bool> myPartialEdgeMapper;

    /// <summary>
    /// PartialLayouter's node flags on the displayed graph; same rules as the edge flags.
    /// </summary>
    protected IRemovableMap<INode, bool> myPartialNodeMapper;

    private readonly IShellLocks myLocks;
    private readonly IColorThemeManager myColorThemeManager;
    /// <summary>
    /// Created on first use by GetEdgeRouter and then reused, so settings made by
    /// PolylineEdgeRouter carry over to later calls.
    /// </summary>
    private EdgeRouter myEdgeRouter;

    /// <summary>
    /// Selection mirrored from GraphControl.Selection by the ItemSelected and ItemDeselected
    /// handlers. The Selection property, the expand and collapse keys, Delete and GetSelected* all
    /// read this copy.
    /// </summary>
    private readonly ISelectionModel mySelection = new GraphSelectionModel();

    /// <summary>
    /// The base class assigns most styles in InitializeItemNodesStyle, InitializeLabelsStyle,
    /// InitializeEdgeStyle and InitializeDiffStyles. GroupNodeStyle is left to an
    /// InitializeGroupNodesStyle override, and InitializeFoldingManager passes its value on as it
    /// is.
    /// </summary>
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
    /// InitializeControl runs first so GraphControl exists before anything touches it. Initialize
    /// is virtual and called from this constructor, so overrides run before the body of a derived
    /// constructor. DisposeResources is tied to the lifetime before Initialize builds the graph.
    /// </summary>
    public JalsaTroGraphWrapperBase(
      IDiagramGraph graph,
      Lifetime lifetime,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] IUIApplication uiApplication,
      [NotNull] IColorThemeManager colorThemeManager) {
      InitializeControl();
      myViewModelGraph = graph;
      Lifetime = lifetime;

      myLocks = uiApplication.ShellLocks;
      myActionBarManager = actionBarManager;

      myEnvironment = uiApplication;
      myColorThemeManager = colorThemeManager;
      myFullGraph = new DefaultGraph();
      lifetime.AddAction(DisposeResources);
      Initialize();
    }

    /// <summary>
    /// Runs when Lifetime ends. ClearGraph empties all graphs and maps before the references are
    /// dropped. myVisualMapper becomes null after that, so code that runs later must not assume it
    /// exists.
    /// </summary>
    protected virtual void DisposeResources() {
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

    /// <summary>
    /// Called from the constructor before any field is assigned, so an override cannot rely on
    /// values set in the constructor body.
    /// </summary>
    protected virtual void InitializeControl() {
      myGraphControlWindowBase = new GraphControlWindowBase();
    }

    protected virtual GraphControlWindowBase CreateGraphWindow() {
      return new GraphControlWindowBase();
    }

    /// <summary>
    /// Called from InitializeStyles, so each ReInitColorsAndStyles call creates a fresh event, and
    /// myDoLayoutGroupingEvent always refers to the latest one.
    /// </summary>
    protected virtual void InitializeLayoutEvents(Lifetime lifetime) {
      myDoLayoutGroupingEvent =
        myLocks.GroupingEvents[Rgc.Guarded]
          .CreateEvent(lifetime, "ArchitectureGraphRefresh", TimeSpan.FromSeconds(0.3), RefreshLayoutInternal);
    }

    /// <summary>
    /// Example: after QueueIncrementalLayout stored 3 new nodes, those 3 are laid out
    /// incrementally; after RefreshLayoutAll emptied the list, the whole displayed graph is laid
    /// out. The list is cleared afterwards in both cases.
    /// </summary>
    protected void RefreshLayoutInternal() {
      if (myIncrementalNodes.Count > 0) {
        LayoutIncrementalInternal();
      } else {
        LayoutAll();
      }

      myIncrementalNodes.Clear();
    }

    /// <summary>
    /// Requires the reentrancy guard and read access, and asserts both. It adds nodes, then edges,
    /// then removes the old elements, restyles everything and repaints. It does not lay out;
    /// callers request that through QueueIncrementalLayout or RefreshLayout*.
    /// </summary>
    public virtual void UpdateJalsaTroGraph(GraphDiff graphDiff) {
      myLocks.ReentrancyGuard.AssertGuarded();
      myLocks.AssertReadAccessAllowed();

      foreach (var content in graphDiff.NewElements) {
        switch (content) {
          case IDiagramGraphNode diagramNode: {
            // The new master node is registered in both maps here, before InsertElement looks it
            // up. After that, an override can collapse it if it is a group.
            var node = CreateNodeOrGroup(content);
            InsertElement(content);
            CollapaseNodeIfNeeded(content as IDiagramGroupNode, node);
            break;
          }
        }
      }

      // Edges are created in a second pass, so both endpoints of a new edge are mapped when
      // CreateEdge runs.
      foreach (var content in graphDiff.NewElements) {
        switch (content) {
          case IDiagramGraphEdge edge:
            CreateEdge(edge);
            break;
        }
      }

      // Only mapped elements are handled. The map entry is dropped even when the item is already
      // gone from the graph, and a selected item is deselected before it is removed.
      foreach (var content in graphDiff.ElementsToRemove) {
        if (myContentToJalsaTroMapper.TryGetValue(content, out var yContent)) {
          myContentToJalsaTroMapper.Remove(content);
          if (FullGraph.Contains(yContent)) {
            if (GraphControl.Selection.IsSelected(yContent))
              GraphControl.Selection.SetSelected(yContent, false);
            if (yContent is INode yNode)
              FullGraph.Remove(yNode);
            if (yContent is IEdge yEdge)
              FullGraph.Remove(yEdge);
          }
        }
      }

      RefreshStyles();
      GraphControl.Invalidate();
    }

    /// <summary>
    /// Attaches a new element in the folding view. For a group, its nested elements that are
    /// already mapped and visible become its children. Then, for any element, the element goes
    /// under its immediate parent group if both are mapped and visible. A missing mapping or view
    /// item ends that step without error. Example: a new group G with existing children A and B
    /// first adopts A and B, then is placed under its own parent, if it has one.
    /// </summary>
    private void InsertElement(
      [NotNull] IDiagramGraphElement element) {
      if (element is IDiagramGroupNode groupNode) {
        myContentToJalsaTroMapper.TryGetValue(groupNode, out var yNode);
        if (!(myCurrentFoldingGraph.FindLocalItem(yNode) is INode groupNodeAsINode)) {
          return;
        }

        foreach (var node in groupNode.NestedElements) {
          if (!myContentToJalsaTroMapper.TryGetValue(node, out var newYNode)) continue;
          if (!(myCurrentFoldingGraph.FindLocalItem(newYNode) is INode newNode)) continue;
          myCurrentFoldingGraph.ViewState.SetParent(newNode, groupNodeAsINode);
        }
      }

      var parentGroupNode = myViewModelGraph.GetImmediateParent(element);
      if (parentGroupNode == null) return;
      if (!myContentToJalsaTroMapper.TryGetValue(parentGroupNode, out var rootYNode))
        return;
      if (!(myCurrentFoldingGraph.FindLocalItem(rootYNode) is INode rootInAnonymousHierarchy))
        return;
      if (!myContentToJalsaTroMapper.TryGetValue(element, out var unfoldedYnode)) {
        return;
      }
      if (myCurrentFoldingGraph.FindLocalItem(unfoldedYnode) is INode foldedNode) {
        myCurrentFoldingGraph.ViewState.SetParent(foldedNode,
          rootInAnonymousHierarchy);
      }
    }

    /// <summary>
    /// Restyles graph items directly and is used by HighlightHovered. Items not in the displayed
    /// graph are skipped, as are edges without a Tag. A null edge style leaves the edge as it is.
    /// </summary>
    private void RefreshStyles(IEnumerable<IModelItem> modelItems) {
      foreach (var jalsaTroContent in modelItems) {
        if (!GraphControl.Graph.Contains(jalsaTroContent)) {
          continue;
        }

        switch (jalsaTroContent) {
          case INode node:
            var diagramGraphElement = node.Tag as IDiagramGraphElement;
            RefreshNodeAndLabelsStyle(diagramGraphElement, node);
            break;
        }

        switch (jalsaTroContent) {
          case IEdge edge:
            if (edge.Tag == null) {
              continue;
            }

            {
              var edgeStyle = GetEdgeStyle(edge.Tag as IDiagramGraphEdge, edge);
              if (edgeStyle != null) {
                GraphControl.Graph.SetStyle(edge, edgeStyle);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Restyles the given diagram elements by mapping each to its master item and then to its view
    /// item. Elements that are unmapped or folded out of the displayed graph are skipped, and a
    /// null edge style leaves the edge unchanged.
    /// </summary>
    public void RefreshStyles(IEnumerable<IDiagramGraphElement> dataElements) {
      foreach (var content in dataElements) {
        var jalsaTroContent = myContentToJalsaTroMapper.TryGetValue(content);
        if (jalsaTroContent == null) {
          continue;
        }
        var yElementInGraph = myCurrentFoldingGraph.FindLocalItem(jalsaTroContent);
        switch (yElementInGraph) {
          case INode node:
            if (GraphControl.Graph.Contains(node)) {
              RefreshNodeAndLabelsStyle(content, node);
            }

            break;
        }


        switch (yElementInGraph) {
          case IEdge edge:
            if (GraphControl.Graph.Contains(edge)) {
              var edgeStyle = GetEdgeStyle(content as IDiagramGraphEdge, edge);
              if (edgeStyle != null) {
                GraphControl.Graph.SetStyle(edge, edgeStyle);
              }
            }

            break;
        }
      }
    }

    /// <summary>
    /// Restyles every displayed node (groups are skipped inside RefreshNodeAndLabelsStyle) and
    /// every tagged edge, but only when nothing is hovered.
    /// </summary>
    public void RefreshStyles() {
      if (myHoveredModelItem != null)
        return;
      foreach (var yElementNode in GraphControl.Graph.Nodes) {
        if (yElementNode.Tag is IDiagramGraphElement diagramGraphNode) {
          RefreshNodeAndLabelsStyle(diagramGraphNode, yElementNode);
        }
      }

      foreach (var edge in GraphControl.Graph.Edges) {
        if (!(edge.Tag is IDiagramGraphEdge diagramGraphEdge)) {
          continue;
        }

        var edgeStyle = GetEdgeStyle(diagramGraphEdge, edge);
        if (edgeStyle != null) {
          GraphControl.Graph.SetStyle(edge, edgeStyle);
        }
      }
    }

    public IGraph FullGraph {
      get { return myFullGraph; }
    }

    public IDiagramGraph ViewModelGraph {
      get { return myViewModelGraph; }
      set { myViewModelGraph = value; }
    }

    public bool IsDarkTheme {
      get { return myIsDarkTheme; }
    }

    /// <summary>
    /// Delegates to the window created in InitializeControl.
    /// </summary>
    public virtual GraphControl GraphControl {
      get { return myGraphControlWindowBase.GraphControl; }
    }

    public GroupingEvent RedoEvent {
      get { return myRedoEvent; }
    }

    public GroupingEvent UndoEvent {
      get { return myUndoEvent; }
    }

    /// <summary>
    /// Order matters. The folding view must exist before CreateMappers registers on its graph.
    /// Styles must exist before BuildJalsaTroGraph styles new nodes and before
    /// InitializeFoldingManager reads GroupNodeStyle. The graph must be built before FoldGraph
    /// groups it.
    /// </summary>
    protected virtual void Initialize() {
      myLocks.AssertReadAccessAllowed();
      ((DefaultGraph) myFullGraph).GroupingSupported = true;
      myFoldingManager = new FoldingManager(myFullGraph);
      myCurrentFoldingGraph = myFoldingManager.CreateFoldedGraph();
      CreateMappers();
      InitializeInputMode();
      InitializeStyles();
      BuildJalsaTroGraph();
      GraphControl.UseSvgSizes = true;

      InitializeFoldingManager();
      FoldGraph();
      InitGraphMappers();
    }

    /// <summary>
    /// Groups the master graph and marks every item as not part of a partial layout. It subscribes
    /// to fold events, and only then shows the folding view, so GraphControl displays nothing until
    /// the last line runs.
    /// </summary>
    protected virtual void FoldGraph() {
      myGroupedGraph = myFullGraph.GetGraphHierarchy();
      myGroupedGraph.AutoFlatteningOfCrossingGroupEdges = false;

      GroupGraph();
      IgnoreItemsToLayout();
      myCurrentFoldingGraph.GroupCollapsed += OnGroupCollapsed;
      myCurrentFoldingGraph.GroupExpanded += OnGroupExpanded;

      GraphControl.Graph = myCurrentFoldingGraph.Graph;
    }

    /// <summary>
    /// Resets both partial-layout flag maps to false for every displayed item. Requires
    /// CreateMappers to have run, because it writes into those maps.
    /// </summary>
    protected virtual void IgnoreItemsToLayout() {
      foreach (var node in myCurrentFoldingGraph.Graph.Nodes) {
        myPartialNodeMapper[node] = false;
      }

      foreach (var edge in myCurrentFoldingGraph.Graph.Edges) {
        myPartialEdgeMapper[edge] = false;
      }
    }

    /// <summary>
    /// Reuses mappers already on the view graph's Tags, or creates and registers new ones with
    /// DefaultValue false. Items that were never marked are therefore left out of partial layouts.
    /// </summary>
    protected virtual void CreateMappers() {
      // Create mapper to specify parts of the graph to layout explicitly
      myPartialNodeMapper = myCurrentFoldingGraph.Graph.Tags
        .GetMapper<INode, bool>(PartialLayouter.PartialNodesDpKey);
      if (myPartialNodeMapper == null) {
        myPartialNodeMapper = new DefaultKeyMap<INode, bool> {DefaultValue = false};
        myCurrentFoldingGraph.Graph.Tags.SetMapper(PartialLayouter.PartialNodesDpKey, myPartialNodeMapper);
      }

      myPartialEdgeMapper = myCurrentFoldingGraph.Graph.Tags
        .GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);
      if (myPartialEdgeMapper == null) {
        myPartialEdgeMapper = new DefaultKeyMap<IEdge, bool> {DefaultValue = false};
        myCurrentFoldingGraph.Graph.Tags.SetMapper(PartialLayouter.PartialEdgesDpKey, myPartialEdgeMapper);
      }
    }

    /// <summary>
    /// First creates master nodes for groups that have none yet. Each group then takes its mapped
    /// nested nodes as children in the hierarchy, and its view node is sized with
    /// CalculateCollapsedGroupNodeSize. Finally, groups gone from the view-model lose their node.
    /// Nested edges and unmapped children are ignored.
    /// </summary>
    private void GroupGraph() {
      foreach (var diagramDataNode in myViewModelGraph.GroupNodes) {
        if (!myGroupNodes.ContainsKey(diagramDataNode)) {
          CreateNodeOrGroup(diagramDataNode);
        }
      }

      foreach (var diagramDataNode in myViewModelGraph.GroupNodes) {
        myContentToJalsaTroMapper.TryGetValue(diagramDataNode, out var jalsaTroContent);
        if (!(jalsaTroContent is INode foldingNode)) {
          continue;
        }

        var representedElements = new List<INode>();
        foreach (var diagramDataNodeChildren in diagramDataNode.NestedElements) {
          if (myContentToJalsaTroMapper.TryGetValue(diagramDataNodeChildren, out IModelItem yDiagramContent)) {
            if (yDiagramContent is INode childNode)
              representedElements.Add(childNode);
          }
        }

        myGroupedGraph.GroupNodes(foldingNode, representedElements);
        var groupNodeInAnonymousGraph = myCurrentFoldingGraph.FindLocalItem(foldingNode);
        if (groupNodeInAnonymousGraph == null) continue;
        var layout = CalculateCollapsedGroupNodeSize(groupNodeInAnonymousGraph, diagramDataNode);

        myCurrentFoldingGraph.Graph.SetBounds(groupNodeInAnonymousGraph, layout);
      }

      // The list is built with ToList so that myGroupNodes is not changed while it is being
      // enumerated.
      var groupNodesToRemove =
        myGroupNodes.Keys.Where(x => !myViewModelGraph.GroupNodes.Contains(x)).ToList();
      foreach (var diagramDataNode in groupNodesToRemove) {
        var yNode = myGroupNodes.TryGetValue(diagramDataNode);
        if (yNode != null)
          FullGraph.Remove(yNode);
        myGroupNodes.Remove(diagramDataNode);
      }
    }

    /// <summary>
    /// Width is the widest label plus 200 (or twice the node width if it has no labels), with 400
    /// as the minimum; height is width / 2.5, and the position is kept. Example: widest label 350
    /// gives 550 × 220, while label 100 gives 300, which rises to 400 × 160.
    /// </summary>
    protected virtual RectD CalculateCollapsedGroupNodeSize(INode representative, IDiagramGroupNode initialGroupNode) {
      var maxWidth = 0.0;
      if (CollectionUtil.IsEmpty(representative.Labels)) {
        maxWidth = representative.Layout.Width * 2;
      } else {
        maxWidth = representative.Labels.Max(label => label.Layout.Width) + 200;
      }

      var groupNodeWidth = Math.Max(400, maxWidth);
      var groupNodeHeight = groupNodeWidth / 2.5;
      return new RectD(representative.Layout.X, representative.Layout.Y, groupNodeWidth, groupNodeHeight);
    }

    /// <summary>
    /// Expanding changes the visible graph, so a full layout is queued.
    /// </summary>
    private void OnGroupExpanded(object source, ItemEventArgs<INode> evt) {
      RefreshLayoutAll();
    }

    /// <summary>
    /// Ignores items whose Tag is not a group. It adds a group label through AddLabel, sizes the
    /// folder with CalculateCollapsedGroupNodeSize on the displayed graph, and queues a full
    /// layout.
    /// </summary>
    private void OnGroupCollapsed(object source, ItemEventArgs<INode> evt) {
      var representative = evt.Item;
      var groupNode = representative.Tag as IDiagramGroupNode;
      if (groupNode == null) {
        return;
      }

      AddLabel(groupNode, representative);
      var layout = CalculateCollapsedGroupNodeSize(representative, groupNode);
      GraphControl.Graph.SetBounds(representative, layout);
      RefreshLayoutAll();
    }

    /// <summary>
    /// The converter must be set before FoldGraph creates the folded views. Folders start at the
    /// initial size (300×150) with GroupNodeStyle instead of copying the group's own state.
    /// </summary>
    private void InitializeFoldingManager() {
      var converter = new CollapsedNodeConfigurator();
      converter.CollapsedNodeStyle = GroupNodeStyle;
      converter.InitialSize = new SizeD(300, 150);
      myFoldingManager.DummyNodeConverter = converter;

      var dummyEdgeConverter = InitializeDummyEdgeConverter();
      myFoldingManager.DummyEdgeConverter = dummyEdgeConverter;
    }

    /// <summary>
    /// Edges created by the folding manager take DefaultEdgeStyle, so InitializeEdgeStyle must
    /// already have run; Initialize calls InitializeStyles before InitializeFoldingManager.
    /// </summary>
    protected virtual SeparateEdgeDummyConfigurator InitializeDummyEdgeConverter() {
      var converter = new SeparateEdgeDummyConfigurator();
      converter.DummyEdgeStyle = DefaultEdgeStyle;
      return converter;
    }

    /// <summary>
    /// Reads the theme once. Dark theme sets a grey background (38,38,38), while the light theme
    /// leaves the background untouched. The layout event and the layouters are also created here,
    /// so ReInitColorsAndStyles rebuilds them. InitializeFonts must precede the label and diff
    /// styles because GetFontName reads FamilyName.
    /// </summary>
    public virtual void InitializeStyles() {
      myIsDarkTheme = myColorThemeManager.IsDarkTheme(Lifetime).Value;
      if (IsDarkTheme)
        GraphControl.Background = new SolidColorBrush(Color.FromRgb(38, 38, 38));
      InitializeLayoutEvents(Lifetime);
      InitializeItemNodesStyle();
      InitializeGroupNodesStyle();
      InitializeFonts();
      InitializeLabelsStyle();
      InitializeEdgeStyle();
      InitializeDiffStyles();
      InitializeLayouters();
      GraphControl.SnapsToDevicePixels = true;
    }

    /// <summary>
    /// Every label typeface in this class is resolved from this family through GetFontName.
    /// </summary>
    protected virtual void InitializeFonts() {
      FamilyName = "Segoe UI";
    }

    /// <summary>
    /// The base class supplies no tooltip; overrides fill the query.
    /// </summary>
    protected virtual void QueryItemToolTip(object sender, ItemToolTipQuery<IModelItem> eventArgs) {
    }

    /// <summary>
    /// Sets up snapping within 30 units to an invisible 200-unit grid for nodes and bends. It
    /// installs this through a separate GraphEditorInputMode added to GraphControl.InputModes.
    /// </summary>
    protected virtual void InitializeSnapping() {
      var graphSnapContext = new SnapController();
      graphSnapContext.CollectNodePairSnapLines = false;
      graphSnapContext.CollectNodePairCenterSnapLines = true;
      graphSnapContext.GridSnapping = GridStyles.All;
      graphSnapContext.SnapDistance = 30;
      var gridInfo = new GridInfo();
      gridInfo.VerticalSpacing = 200;
      gridInfo.HorizontalSpacing = 200;
      var gridVisualCreator = new GridRenderer(gridInfo);
      gridVisualCreator.Visible = false;
      GraphControl.CreateCanvasObject(gridVisualCreator, GraphControl.BackgroundGroup);
      GraphControl.Invalidate();
      GraphControl.ZoomChanged += (sender, args) => { GraphControl.Invalidate(); };
      GraphControl.ViewportChanged += (sender, args) => { GraphControl.Invalidate(); };
      graphSnapContext.NodeGridConstraintProvider = new GridConstraintProvider<INode>(gridInfo);
      graphSnapContext.BendGridConstraintProvider = new GridConstraintProvider<IBend>(gridInfo);
      var inputMode = new GraphEditorInputMode();
      inputMode.SnapContext = graphSnapContext;
      GraphControl.InputModes.Add(inputMode);
    }

    /// <summary>
    /// The base class sets no group style, so GroupNodeStyle stays as an override leaves it.
    /// </summary>
    protected virtual void InitializeGroupNodesStyle() { }

    /// <summary>
    /// A group's fill by its grouping level: the innermost level (level equal to maxLevel) has the theme's group colour
    /// nearest the background, the outermost level (1) the farthest, and the levels between go evenly from one to the other.
    /// </summary>
    protected virtual Color GetLevelBackgroundColor(int level, int maxLevel) {
      var inner = IsDarkTheme ? DarkGroupInDark : LightGroupInLight;
      var outer = IsDarkTheme ? LightGroupInDark : DarkGroupInLight;
      // Example, light theme with maxLevel 3: level 3 gives t = 0 and colour 242; level 1 gives t
      // = 1 and colour 191; level 2 gives 242 − 51·0.5 = 216.5, which Math.Round turns into 216
      // (midpoint to even). A maxLevel of 1 or less always gives t = 0, and out-of-range levels
      // are clamped.
      var t = maxLevel > 1 ? Math.Max(0, Math.Min(1, (double) (maxLevel - level) / (maxLevel - 1))) : 0;
      return Color.FromRgb((byte) Math.Round(inner.R + (outer.R - inner.R) * t), (byte) Math.Round(inner.G + (outer.G - inner.G) * t),
        (byte) Math.Round(inner.B + (outer.B - inner.B) * t));
    }

    /// <summary>
    /// A group's border: the theme's group colour nearest the background, at every level.
    /// </summary>
    protected virtual Color GetLevelBorderColor(int level, int maxLevel) {
      return IsDarkTheme ? DarkGroupInDark : LightGroupInLight;
    }

    /// <summary>
    /// Resizes a label's owner node to the label size plus 100 in each direction, keeping its
    /// position. Labels owned by something other than a node, and sources that are not an IGraph,
    /// are ignored.
    /// </summary>
    protected virtual void GraphLabelChanged(object source, ItemEventArgs<ILabel> evt) {
      var node = evt.Item.Owner as INode;
      var graph = source as IGraph;
      var label = evt.Item;
      if (node == null || graph == null) {
        return;
      }

      graph.SetBounds(node,
        new RectD(node.Layout.X, node.Layout.Y, label.Layout.Width + 100, label.Layout.Height + 100));
    }

    /// <summary>
    /// Builds the styles for added and removed items, each colour chosen by myIsDarkTheme, so it
    /// must run after InitializeStyles has read the theme. The faded variants use a transparent
    /// fill, so only their 5-px outline shows.
    /// </summary>
    protected virtual void InitializeDiffStyles() {
      var addColor = new SolidColorBrush(Color.FromRgb(133, 163, 133));
      var addz = new SolidColorBrush(Color.FromRgb(174, 193, 174));
      if (!myIsDarkTheme)
        addColor = new SolidColorBrush(Color.FromRgb(133, 163, 133));
      else
        addColor = new SolidColorBrush(Color.FromRgb(93, 132, 93));
      if (!myIsDarkTheme)
        addz = new SolidColorBrush(Color.FromRgb(174, 193, 174));
      else
        addz = new SolidColorBrush(Color.FromRgb(53, 101, 53));

      NewNodesStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(addColor, 5), addz);
      var fadedNewNodesStyleColor = new SolidColorBrush(Color.FromRgb(143, 170, 143));
      var fadedAddz = new SolidColorBrush(Colors.Transparent);
      if (!myIsDarkTheme)
        fadedNewNodesStyleColor = new SolidColorBrush(Color.FromRgb(143, 170, 143));
      else
        fadedNewNodesStyleColor = new SolidColorBrush(Color.FromRgb(73, 117, 73));
      if (!myIsDarkTheme)
        fadedAddz = new SolidColorBrush(Colors.Transparent);
      else
        fadedAddz = new SolidColorBrush(Colors.Transparent);


      FadedNewNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(fadedNewNodesStyleColor, 5), fadedAddz);
      var removeColor = new SolidColorBrush(Color.FromRgb(198, 161, 161));
      var removeFill = new SolidColorBrush(Colors.Transparent);

      if (!myIsDarkTheme)
        removeColor = new SolidColorBrush(Color.FromRgb(198, 161, 161));
      else
        removeColor = new SolidColorBrush(Color.FromRgb(163, 101, 101));

      if (!myIsDarkTheme)
        removeFill = new SolidColorBrush(Colors.Transparent);
      else
        removeFill = new SolidColorBrush(Colors.Transparent);

      FadedRemovedNodeStyle =
        new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(removeColor, 5), removeFill);


      var addEdgeColor = new SolidColorBrush(Color.FromRgb(83, 124, 83));
      if (!myIsDarkTheme)
        addEdgeColor = new SolidColorBrush(Color.FromRgb(83, 124, 83));
      else
        addEdgeColor = new SolidColorBrush(Color.FromRgb(113, 147, 113));

      // Added edges are drawn dotted and 3 px wide, with an arrow in the same colour.
      NewEdgesStyle = new PolylineEdgeStyle(new Pen(addEdgeColor, 3) {DashStyle = DashStyles.Dot}) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(addEdgeColor, 2), addEdgeColor, 2)
      };
      var removedNodeColor = new SolidColorBrush(Color.FromRgb(183, 135, 135));
      var removedNodefill = new SolidColorBrush(Color.FromRgb(214, 186, 186));
      if (!myIsDarkTheme)
        removedNodeColor = new SolidColorBrush(Color.FromRgb(183, 135, 135));
      else
        removedNodeColor = new SolidColorBrush(Color.FromRgb(173, 118, 118));

      if (!myIsDarkTheme)
        removedNodefill = new SolidColorBrush(Color.FromRgb(214, 186, 186));
      else
        removedNodefill = new SolidColorBrush(Color.FromRgb(152, 84, 84));


      RemovedNodesStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(removedNodeColor, 5),
        removedNodefill);

      var removedEdgeColor = new SolidColorBrush(Color.FromRgb(152, 84, 84));
      if (!myIsDarkTheme)
        removedEdgeColor = new SolidColorBrush(Color.FromRgb(152, 84, 84));
      else
        removedEdgeColor = new SolidColorBrush(Color.FromRgb(183, 135, 135));

      RemovedEdgesStyle = new PolylineEdgeStyle(new Pen(removedEdgeColor, 4)) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(removedEdgeColor, 2), removedEdgeColor, 2)
      };

      var newLabelColor = new SolidColorBrush(Color.FromRgb(53, 101, 53));
      if (!myIsDarkTheme)
        newLabelColor = new SolidColorBrush(Color.FromRgb(53, 101, 53));
      else
        newLabelColor = new SolidColorBrush(Color.FromRgb(174, 193, 174));

      // Labels of new and removed nodes share the 30-pt bold face; only their colour depends on
      // the theme.
      NewNodeLabelStyle =
        new SimpleLabelStyle(
          new Typeface(GetFontName(30, FontStyle.Bold)),
          30, newLabelColor);
      var removedLabelColor = new SolidColorBrush(Color.FromRgb(152, 84, 84));
      if (!myIsDarkTheme)
        removedLabelColor = new SolidColorBrush(Color.FromRgb(152, 84, 84));
      else
        removedLabelColor = new SolidColorBrush(Color.FromRgb(255, 255, 255));


      RemovedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30, FontStyle.Bold)), 30, removedLabelColor);
    }

    /// <summary>
    /// Resolves the name of FamilyName's font; the font itself is disposed at once.
    /// </summary>
    private string GetFontName(float size, FontStyle style = FontStyle.Regular) {
      using (var font = new Font(FamilyName, size, style))
        return font.Name;
    }

    /// <summary>
    /// Item labels are 30-pt bold. Group labels are 40-pt regular and DimGray in both themes.
    /// Highlighted labels are white in the light theme and black in the dark theme, set against the
    /// highlighted node fill.
    /// </summary>
    protected virtual void InitializeLabelsStyle() {
      var lightTextColor = myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(178, 178, 178))
        : new SolidColorBrush(Color.FromRgb(0, 0, 0));

      ItemNodeLabelStyle =
        new SimpleLabelStyle(new Typeface(GetFontName(30, FontStyle.Bold)),
          30, lightTextColor);
      GroupNodeLabelStyle =
        new SimpleLabelStyle(new Typeface(GetFontName(40)), 40,
          Brushes.DimGray);

      var highlightedTextColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(255, 255, 255))
        : new SolidColorBrush(Color.FromRgb(0, 0, 0));
      HighlightedNodeLabelStyle =
        new SimpleLabelStyle(new Typeface(GetFontName(30)), 30,
          highlightedTextColor);

      var highlightedNewTextColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(255, 255, 255))
        : new SolidColorBrush(Color.FromRgb(0, 0, 0));
      HighlightedNewNodeLabelStyle =
        new SimpleLabelStyle(new Typeface(GetFontName(30)), 30,
          highlightedNewTextColor);


      var highlightedRemovedTextColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(255, 255, 255))
        : new SolidColorBrush(Color.FromRgb(0, 0, 0));
      HighlightedRemovedNodeLabelStyle =
        new SimpleLabelStyle(new Typeface(GetFontName(30)), 30,
          highlightedRemovedTextColor);


      var darkFadedNodeTextColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(76, 76, 76))
        : new SolidColorBrush(Color.FromRgb(127, 127, 127));
      FadedNodeLabelStyle = new SimpleLabelStyle(new Typeface(GetFontName(30)), 30,
        darkFadedNodeTextColor);

      var addColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(113, 147, 113))
        : new SolidColorBrush(Color.FromRgb(93, 132, 93));
      FadedNewNodeLabelStyle =
        new SimpleLabelStyle(
          new Typeface(GetFontName(30)),
          30,
          addColor);

      var removeColor = !myIsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(183, 135, 135))
        : new SolidColorBrush(Color.FromRgb(173, 118, 118));

      FadedRemovedNodeLabelStyle =
        new SimpleLabelStyle(
          new Typeface(GetFontName(30)),
          30,
          removeColor);
    }

    /// <summary>
    /// The darker-reading colour is (76,76,76) in the light theme and (147,147,147) in the dark
    /// theme; the faded colour reverses the contrast. Default edges are 5 px wide and the faded and
    /// special edges 3 px.
    /// </summary>
    protected virtual void InitializeEdgeStyle() {
      var darkEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(76, 76, 76))
        : new SolidColorBrush(Color.FromRgb(147, 147, 147));

      var lightEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(147, 147, 147))
        : new SolidColorBrush(Color.FromRgb(94, 94, 94));

      DefaultEdgeStyle = new PolylineEdgeStyle(new Pen(darkEdgeColor, 5)) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(darkEdgeColor, 1), darkEdgeColor, 0, 2)
      };
      // The base GetEdgeStyle returns this default, so this must run before BuildJalsaTroGraph
      // creates edges.
      myFullGraph.EdgeDefaults.Style = DefaultEdgeStyle;

      FadedEdgesStyle = new PolylineEdgeStyle(new Pen(lightEdgeColor, 3)) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(lightEdgeColor, 1), lightEdgeColor, 0, 2)
      };


      UnusedEdgeStyle = new PolylineEdgeStyle(new Pen(darkEdgeColor, 3) {DashStyle = DashStyles.Dot}) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(darkEdgeColor, 1), Brushes.Transparent, 2)
      };

      OutputEdgeStyle = new PolylineEdgeStyle(new Pen(darkEdgeColor, 3)) {
        TargetArrow = DefaultArrow.Create(ArrowType.Diamond, new Pen(darkEdgeColor, 1), darkEdgeColor, 0, 2)
      };


      FadedOutputEdgeStyle = new PolylineEdgeStyle(new Pen(lightEdgeColor, 3)) {
        TargetArrow = DefaultArrow.Create(ArrowType.Diamond, new Pen(lightEdgeColor, 1), lightEdgeColor, 0, 2)
      };

      var greenBrush = Brushes.Green;
      PathEdgesStyle = new PolylineEdgeStyle(new Pen(greenBrush, 3) {DashStyle = DashStyles.Dot}) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(greenBrush, 2), greenBrush, 2)
      };


      var fadedGreenBrush = Brushes.DarkSeaGreen;
      FadedPathStyle = new PolylineEdgeStyle(new Pen(fadedGreenBrush, 3) {DashStyle = DashStyles.Dot}) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(fadedGreenBrush, 2), fadedGreenBrush, 2)
      };


      UnusedFadedEdgeStyle = new PolylineEdgeStyle(new Pen(lightEdgeColor, 3) {DashStyle = DashStyles.Dot}) {
        TargetArrow = DefaultArrow.Create(ArrowType.Default, new Pen(lightEdgeColor, 1), Brushes.Transparent, 2)
      };


      // Selected edges are CornflowerBlue in both themes.
      SelectedEdgeStyle = new PolylineEdgeStyle(new Pen(Brushes.CornflowerBlue, 5)) {
        TargetArrow = DefaultArrow.Triangle
      };
    }

    /// <summary>
    /// A regular node has a coloured outline and fill, a highlighted node a darker fill, and a
    /// faded node the regular outline with a transparent fill.
    /// </summary>
    protected virtual void InitializeItemNodesStyle() {
      var edgeColorForNotSelected = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(142, 161, 168))
        : new SolidColorBrush(Color.FromRgb(96, 110, 115));

      var itemNodeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(175, 189, 193))
        : new SolidColorBrush(Color.FromRgb(62, 79, 85));

      RegularItemNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle,
        new Pen(edgeColorForNotSelected, 5), itemNodeColor);

      var selectedItemNodeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(122, 145, 152))
        : new SolidColorBrush(Color.FromRgb(118, 131, 135));
      var selectedEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(122, 145, 152))
        : new SolidColorBrush(Color.FromRgb(118, 131, 135));

      HighlightedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle,
        new Pen(selectedEdgeColor, 5), selectedItemNodeColor);

      var fadedItemNodeColor = new SolidColorBrush(Colors.Transparent);
      var fadedEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(142, 161, 168))
        : new SolidColorBrush(Color.FromRgb(96, 110, 115));

      FadedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle,
        new Pen(fadedEdgeColor, 5), fadedItemNodeColor);
    }

    /// <summary>
    /// Makes the graph read-only for editing: no node, edge, label or bend creation, and no
    /// selectable items through the editor. It creates the hover, redo and undo events and both
    /// signals, so it must run before anything fires them. Event subscriptions are bracketed on
    /// Lifetime.
    /// </summary>
    protected internal virtual void InitializeInputMode() {
      myItemHoveredEvent = myLocks.GroupingEvents[Rgc.Guarded].CreateEvent(Lifetime, "ArchitectureGraphHighlightHovered",
        TimeSpan.FromMilliseconds(100), HighlightHovered);

      myRedoEvent = myLocks.GroupingEvents[Rgc.Guarded].CreateEvent(Lifetime, "ArchitectureGraphRedoEvent",
        TimeSpan.FromMilliseconds(400), null);
      myUndoEvent = myLocks.GroupingEvents[Rgc.Guarded].CreateEvent(Lifetime, "ArchitectureGraphUndoEvent",
        TimeSpan.FromMilliseconds(400), null);

      ItemDeletedSignal = new Signal<ICollection<IDiagramGraphElement>>("graph item deleted signal");
      NodeReparented = new Signal<ReparentingDataClass>("graph reparenting signal");

      myInputMode.NodeCreationAllowed = myInputMode.EdgeCreationAllowed = myInputMode.LabelAddingAllowed = false;
      myInputMode.BendCreationAllowed = false;
      GraphControl.HitTestRadius = 5;

      GraphControl.MinimumZoom = 0.03;
      myInputMode.SelectableItems = GraphItemTypes.None;

      myInputMode.ShowHandleItems = GraphItemTypes.None;
      GraphControl.AutoBringToTop = false;
      if (myInputMode.HandleInputMode == null) {
        myInputMode.HandleInputMode = new OrthogonalEdgeEditingInputMode() {
          OrthogonalEdgeEditing = false,
          MovePorts = false
        };
      }

      myInputMode.MarqueeSelectionInputMode.Enabled = false;

      myInputMode.HoverCursor = Cursors.Hand;
      myInputMode.FocusableItems = GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Bend;

      myInputMode.MouseHoverTimeout = 50;

      // Left-button press, drag and release are assigned to moving the viewport.
      myInputMode.MoveViewportInputMode.DraggedRecognizer = MouseRecognizers.MouseLeftDragged;
      myInputMode.MoveViewportInputMode.PressedRecognizer = MouseRecognizers.MouseLeftPressed;
      myInputMode.MoveViewportInputMode.ReleasedRecognizer = MouseRecognizers.MouseLeftReleased;


      myInputMode.SelectableItems = GraphItemTypes.None;
      myInputMode.MarqueeSelectableItems = GraphItemTypes.Node;
      myInputMode.ClickableItems = GraphItemTypes.All;

      // Subscribed now and unsubscribed when Lifetime ends.
      Lifetime.AddBracket(() => {
        GraphControl.MouseRightButtonDown += GraphControl_MouseRightButtonDown;
      }, () => {
        GraphControl.MouseRightButtonDown -= GraphControl_MouseRightButtonDown;
      });


      // Ctrl+Down or Ctrl+Right, with or without Shift, expand the selected groups. Ctrl+Up and
      // Ctrl+Left collapse them. Ctrl+Y and Ctrl+Z fire the redo and undo events, and Delete fires
      // ItemDeletedSignal.
      var keyboardBehaviour = new CommandInputMode();
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Down, ModifierKeys.Control), ExpandItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Down, ModifierKeys.Control | ModifierKeys.Shift), ExpandItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Right, ModifierKeys.Control | ModifierKeys.Shift), ExpandItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Y, ModifierKeys.Control), Redo);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Z, ModifierKeys.Control), Undo);

      keyboardBehaviour.AddHandler(new KeyGesture(Key.Right, ModifierKeys.Control), ExpandItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Up, ModifierKeys.Control), CollapseItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Left, ModifierKeys.Control), CollapseItem);
      keyboardBehaviour.AddHandler(new KeyGesture(Key.Delete), Delete);
      myInputMode.KeyboardMode = keyboardBehaviour;

      // Queues the first full layout once the control is initialised.
      GraphControl.Initialized += GraphControl_Loaded;

      // Hovering over nodes and edges drives HoverInputModeOnItemHover.
      var inputMode = new ItemHoverInputMode();
      inputMode.HoverItems = GraphItemTypes.Edge | GraphItemTypes.Node;
      inputMode.ItemHover += HoverInputModeOnItemHover;
      myInputMode.Add(inputMode);

      myInputMode.HandleInputMode = new OrthogonalEdgeEditingInputMode() {
        OrthogonalEdgeEditing = true,
        MovePorts = true
      };
      // After a drag, the edges at the dragged nodes are laid out again through
      // LayoutEdgesAtNodes.
      myInputMode.MoveMode.DragFinished += LayoutAfterDragging;


      GraphControl.FileOperationsEnabled = false;
      myInputMode.QueryItemToolTip += QueryItemToolTip;
      myInputMode.MouseHoverInputMode.Enabled = true;
      InitializeReparentingHandler();


      myInputMode.NodeCreationAllowed = myInputMode.EdgeCreationAllowed = myInputMode.LabelAddingAllowed = false;
      GraphControl.VerticalScrollBarPolicy = System.Windows.Controls.ScrollBarVisibility.Hidden;
      GraphControl.HorizontalScrollBarPolicy = System.Windows.Controls.ScrollBarVisibility.Hidden;
      GraphControl.InputMode = myInputMode;

      // Keeps mySelection in step with the control's selection for the whole lifetime.
      Lifetime.AddBracket(() => {
        GraphControl.Selection.ItemSelected += GraphControl_SelectionChanged;
        GraphControl.Selection.ItemDeselected += Selection_ItemDeselected;
      }, () => {
        GraphControl.Selection.ItemSelected -= GraphControl_SelectionChanged;
        GraphControl.Selection.ItemDeselected -= Selection_ItemDeselected;
      });
    }

    private void Selection_ItemDeselected(object source, ItemEventArgs<IModelItem> evt) {
      mySelection.SetSelected(evt.Item, false);
    }

    private void GraphControl_SelectionChanged(object sender, ItemEventArgs<IModelItem> evt) {
      mySelection.SetSelected(evt.Item, true);
    }

    private void GraphControl_Loaded(object sender, EventArgs eventArgs) {
      RefreshLayoutAll();
    }

    protected virtual void InitializeReparentingHandler() {
      myInputMode.ReparentHandler = new MyReparentNodeHandler();
    }


    /// <summary>
    /// Uses the nodes selected in the input context of the finished drag.
    /// </summary>
    private void LayoutAfterDragging(object sender, InputContextEventArgs e) {
      LayoutEdgesAtNodes(e.Context.GetSelection().SelectedNodes.ToList());
    }

    private void Redo(object sender, EventArgs e) {
      RedoEvent.FireIncoming();
    }

    private void Undo(object sender, EventArgs e) {
      UndoEvent.FireIncoming();
    }


    /// <summary>
    /// Runs 100 ms after a hover. It collects the hovered item with its neighbours: for a node, its
    /// outgoing edges and each edge's source owner; for an edge, the edge and both end nodes.
    /// Everything in that set except the hovered item gets its normal style back, so the hovered
    /// item keeps its highlight, and everything outside the set is faded.
    /// </summary>
    private void HighlightHovered() {
      if (myHoveredModelItem == null) return;
      var elementsToIgnore = new JetHashSet<IModelItem>();
      var hoveredNode = myHoveredModelItem as INode;
      if (hoveredNode != null) {
        elementsToIgnore.Add(hoveredNode);
        foreach (var edge in GraphControl.Graph.GetOutgoingEdges(hoveredNode)) {
          elementsToIgnore.Add(edge);
          var otherNode = edge.SourcePort.Owner as INode;
          elementsToIgnore.Add(otherNode);
        }
      }

      var hoveredEdge = myHoveredModelItem as IEdge;
      if (hoveredEdge != null) {
        elementsToIgnore.Add(hoveredEdge);
        if (hoveredEdge.SourcePort.Owner is INode sourceNode)
          elementsToIgnore.Add(sourceNode);
        if (hoveredEdge.TargetPort.Owner is INode targetNode)
          elementsToIgnore.Add(targetNode);
      }

      RefreshStyles(hoveredNode != null
        ? elementsToIgnore.Except(hoveredNode)
        : elementsToIgnore.Except(hoveredEdge));

      DimAllExcept(elementsToIgnore);
    }

    /// <summary>
    /// Group nodes are never faded. Edges go through FadeEdge, which changes only edges that have a
    /// master item.
    /// </summary>
    private void DimAllExcept(JetHashSet<IModelItem> exclusionSet) {
      foreach (var item in GraphControl.Graph.CollectionModel) {
        if (exclusionSet.Contains(item)) {
          continue;
        }

        if (item is INode node) {
          if (!(node.Tag is IDiagramGroupNode)) {
            FadeNode(node);
          }
        }

        if (item is IEdge edge) {
          FadeEdge(edge);
        }
      }
    }

    /// <summary>
    /// Fades the node and every one of its labels.
    /// </summary>
    protected virtual void FadeNode(INode node) {
      GraphControl.Graph.SetStyle(node, FadedNodeStyle);
      foreach (var yLabel in node.Labels) {
        GraphControl.Graph.SetStyle(yLabel, FadedNodeLabelStyle);
      }
    }

    /// <summary>
    /// Edges with no master item in the full graph keep their current style.
    /// </summary>
    protected virtual void FadeEdge([NotNull] IEdge edge) {
      if (myCurrentFoldingGraph.FindMasterItem(edge) != null)
        GraphControl.Graph.SetStyle(edge, FadedEdgesStyle);
    }


    /// <summary>
    /// Converts the click to world coordinates and hit-tests there. A label or port resolves to its
    /// owner; an edge stays itself. Right-clicking an unselected item replaces the selection, while
    /// right-clicking a selected one keeps a multi-selection. A hit with no usable item clears the
    /// selection and still shows the menu; no hit at all shows no menu. The event is always marked
    /// handled.
    /// </summary>
    private void GraphControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
      var mousePos = e.GetPosition(GraphControl);
      var mouseModelPosition = GraphControl.ViewToWorld(new PointD(mousePos.X, mousePos.Y));
      e.Handled = true;
      var hit = GraphControl.GetCanvasObject(new PointD(mouseModelPosition.X, mouseModelPosition.Y));
      if (hit == null) {
        return;
      }

      IModelItem data = null;
      if (hit.UserObject is INode nodeData) {
        data = nodeData;
      }

      switch (hit.UserObject) {
        case ILabel label:
          data = label.Owner;
          break;
      }

      if (hit.UserObject is IPort port) {
        data = port.Owner;
      }

      if (hit.UserObject is IEdge edge) {
        data = edge;
      }

      if (data != null) {
        if (!GraphControl.Selection.Contains(data)) {
          GraphControl.Selection.Clear();
        }

        GraphControl.Selection.SetSelected(data, true);
      } else {
        GraphControl.Selection.Clear();
      }

      ShowContextMenu(mousePos);
    }

    /// <summary>
    /// A null menu id shows nothing; otherwise the popup is shown through ExecuteOrQueue, bound to
    /// Lifetime.
    /// </summary>
    protected virtual void ShowContextMenu(Point position) {
      var sActionGroupId = GetContextActionMenu();
      if (sActionGroupId == null) {
        return;
      }

      myLocks.ExecuteOrQueue(Lifetime, "ShowPopupMenu", () => {
        myActionBarManager.ShowPopupMenuInAvalonElement(Lifetime, myLocks, GraphControl,
          sActionGroupId,
          new Point(position.X, position.Y), null);
      });
    }

    /// <summary>
    /// Overrides may return another action group, or null to suppress the menu.
    /// </summary>
    [CanBeNull]
    protected virtual string GetContextActionMenu() {
      return "BaseDiagramContextMenu";
    }

    /// <summary>
    /// Ignored during layout. Otherwise it runs queued under a read lock. Pointing at nothing or at
    /// a group clears the hover state, fires the hover event through FireIncomingDontProlongate,
    /// and restores all styles.
    /// </summary>
    private void HoverInputModeOnItemHover(object sender, MouseHoverEventArgs args) {
      if (myIsLayouting) {
        return;
      }

      myLocks.ExecuteOrQueueReadLock(Lifetime, "OnHover", () => {
        if (args.Item == null || args.Item.Tag is IDiagramGroupNode) {
          myHoveredModelItem = null;
          myItemHoveredEvent.FireIncomingDontProlongate();
          RefreshStyles();
          GraphControl.Invalidate();
          return;
        }

        // The edge step runs first. It clears myHoveredModelItem while it still points to the
        // previous edge, then the node step may set it again for a newly hovered node.
        ProcessEdgeHover(args);
        ProcessNodeHover(args);
        GraphControl.Invalidate();
      });
    }

    /// <summary>
    /// A newly hovered edge becomes the hovered item, gets a thicker pen and schedules
    /// HighlightHovered. For the edge just left, the hover state is cleared if it still points to
    /// that edge, and the edge and both end nodes get their normal styles back, unless the edge is
    /// no longer displayed.
    /// </summary>
    protected virtual void ProcessEdgeHover(MouseHoverEventArgs args) {
      if (myIsLayouting) {
        return;
      }

      switch (args.Item) {
        case IEdge edgeData:
          GraphControl.Cursor = Cursors.Hand;
          myHoveredModelItem = edgeData;
          HighlightEdge(edgeData);
          myItemHoveredEvent.FireIncoming();
          break;
      }

      switch (args.OldItem) {
        case IEdge oldEdgeData:
          if (myHoveredModelItem == oldEdgeData)
            myHoveredModelItem = null;
          if (!GraphControl.Graph.Contains(oldEdgeData)) {
            return;
          }

          var diagramDataElement = oldEdgeData.Tag as IDiagramGraphEdge;
          var edgeStyle = GetEdgeStyle(diagramDataElement, oldEdgeData);
          GraphControl.Graph.SetStyle(oldEdgeData, edgeStyle);

          var sourceYNode = oldEdgeData.SourcePort.Owner as INode;
          if (sourceYNode != null) {
            var sourceDataNode = sourceYNode.Tag as IDiagramGraphNode;
            RefreshNodeAndLabelsStyle(sourceDataNode, sourceYNode);
          }

          if (oldEdgeData.TargetPort.Owner is INode targetYNode) {
            var nodeStyle = GetNodeStyle(targetYNode.Tag as IDiagramGraphNode, sourceYNode);
            GraphControl.Graph.SetStyle(targetYNode, nodeStyle);
          }


          break;
      }
    }

    /// <summary>
    /// Group nodes are left untouched. Labels are restyled only if they are in the displayed graph,
    /// and the node size is then recomputed from its labels.
    /// </summary>
    protected virtual void RefreshNodeAndLabelsStyle(IDiagramGraphElement diagramGraphNode, INode targetNode) {
      if (diagramGraphNode is IDiagramGroupNode) {
        return;
      }

      var nodeStyle = GetNodeStyle(diagramGraphNode, targetNode);
      GraphControl.Graph.SetStyle(targetNode, nodeStyle);
      foreach (var yNodeLabel in targetNode.Labels) {
        if (GraphControl.Graph.Contains(yNodeLabel)) {
          var labelStyle = GetNodeLabelStyle(diagramGraphNode, yNodeLabel);
          GraphControl.Graph.SetStyle(yNodeLabel, labelStyle);
        }
      }

      SetNodeSize(diagramGraphNode, targetNode);
    }

    /// <summary>
    /// Requires at least one label, since LINQ Max throws on an empty sequence; AddLabel always
    /// adds one before CreateNodeOrGroup calls this. Example: a 180 × 40 label gives a 280 × 90
    /// node at the same position.
    /// </summary>
    protected virtual void SetNodeSize(IDiagramGraphElement diagramGraphNode, INode targetNode) {
      var nodeLabelWidth = targetNode.Labels.Max(label => label.Layout.Width);
      var nodeLabelHeight = targetNode.Labels.Max(label => label.Layout.Height);

      var nodeWidth = nodeLabelWidth + 100;
      var nodeHeight = nodeLabelHeight + 50;
      FullGraph.SetBounds(targetNode,
        new RectD(targetNode.Layout.X, targetNode.Layout.Y, nodeWidth, nodeHeight));
    }

    /// <summary>
    /// Works on clones of the style and pen, so the shared style object stays as it was. Example:
    /// DefaultEdgeStyle's 5-px pen becomes 7 px. Untagged edges and edges whose style is not a
    /// PolylineEdgeStyle are left unchanged.
    /// </summary>
    private void HighlightEdge(IEdge edge) {
      var diagramDataEdge = edge.Tag as IDiagramGraphEdge;
      if (diagramDataEdge == null) {
        return;
      }

      if (GetEdgeStyle(diagramDataEdge, edge) is PolylineEdgeStyle edgeStyle) {
        var pen = edgeStyle.Pen.Clone();
        pen.Thickness = pen.Thickness + 2;
        if (edgeStyle.Clone() is PolylineEdgeStyle highlightedEdgeStyle) {
          highlightedEdgeStyle.Pen = pen;
          GraphControl.Graph.SetStyle(edge, highlightedEdgeStyle);
        }
      }
    }

    /// <summary>
    /// Non-group nodes become the hovered item and are highlighted; groups are ignored here.
    /// </summary>
    protected virtual void ProcessNodeHover(MouseHoverEventArgs args) {
      if (myIsLayouting) {
        return;
      }

      {
        if (args.Item is INode nodeData && !(nodeData.Tag is IDiagramGroupNode)) {
          GraphControl.Cursor = Cursors.Hand;
          myHoveredModelItem = nodeData;
          HighlightNode(nodeData);
        }
      }
    }

    /// <summary>
    /// Labels that carry a Tag keep their style. Firing the hover event lets HighlightHovered dim
    /// the rest afterwards.
    /// </summary>
    protected virtual void HighlightNode(INode node) {
      var nodeStyleForSelectedEdge = GetHighlightedStyle(node);
      GraphControl.Graph.SetStyle(node, nodeStyleForSelectedEdge);
      foreach (var nodeLabel in node.Labels) {
        if (nodeLabel.Tag == null)
          GraphControl.Graph.SetStyle(nodeLabel, HighlightedNodeLabelStyle);
      }

      myItemHoveredEvent.FireIncoming();
    }

    protected virtual INodeStyle GetHighlightedStyle(INode node) {
      return HighlightedNodeStyle;
    }

    /// <summary>
    /// Renders the current viewport at scale 1 as a PNG, overwriting the file, with WhiteSmoke as
    /// the background if the control has none. The finally block runs even if the export fails, and
    /// it removes every node and edge label from the displayed graph.
    /// </summary>
    public virtual void ExportToPng(FileSystemPath path) {
      try {
        ShowCustom();
        var canvasBounds = GraphControl.Viewport;
        var contextConfigurator = new PageRenderer(canvasBounds);
        var ige = new PixelImageExporter(contextConfigurator);
        ige.OutputFormat = "image/png";
        ige.Background = GraphControl.Background ?? Brushes.WhiteSmoke;
        contextConfigurator.Scale = 1;
        using (var outStream = new FileStream(path.FullPath, FileMode.Create, FileAccess.Write)) {
          ige.Export(GraphControl, outStream);
        }
      }
      finally {
        var graphRegular = GraphControl.Graph.NodeLabels.Concat(GraphControl.Graph.EdgeLabels).ToList();
        foreach (var yLabel in graphRegular) {
          GraphControl.Graph.Remove(yLabel);
        }

        GraphControl.Invalidate();
      }
    }

    protected virtual void ShowCustom() { }

    /// <summary>
    /// Works on a snapshot of the selected nodes, because collapsing changes the graph being
    /// enumerated.
    /// </summary>
    private void CollapseItem(object sender, EventArgs e) {
      foreach (var node in Selection.SelectedNodes.ToList()) {
        if (node.Tag is IDiagramGroupNode groupNode) {
          myCurrentFoldingGraph.Collapse(node);
        }
      }
    }

    /// <summary>
    /// Finds the master node and then its view node, and does nothing if either is missing.
    /// </summary>
    public void CollapseItem(IDiagramGroupNode diagramGraphNode) {
      var yNode = myContentToJalsaTroMapper.TryGetValue(diagramGraphNode) as INode;
      if (yNode == null) return;
      var foldingNode = myCurrentFoldingGraph.FindLocalItem(yNode);
      if (foldingNode == null) {
        return;
      }

      myCurrentFoldingGraph.Collapse(foldingNode);
    }

    /// <summary>
    /// Same lookup as CollapseItem(IDiagramGroupNode), but expands the group.
    /// </summary>
    public void ExpandItem(IDiagramGroupNode diagramGraphNode) {
      var yNode = myContentToJalsaTroMapper.TryGetValue(diagramGraphNode) as INode;
      if (yNode == null) return;
      var foldingNode = myCurrentFoldingGraph.FindLocalItem(yNode);
      if (foldingNode == null) {
        return;
      }

      myCurrentFoldingGraph.Expand(foldingNode);
    }

    /// <summary>
    /// Works on a snapshot of the selected nodes, because expanding changes the graph being
    /// enumerated.
    /// </summary>
    private void ExpandItem(object sender, EventArgs e) {
      foreach (var node in Selection.SelectedNodes.ToList()) {
        if (node.Tag is IDiagramGroupNode groupNode) {
          myCurrentFoldingGraph.Expand(node);
        }
      }
    }

    /// <summary>
    /// Clears the master graph, then creates nodes, then groups, then edges that have a target.
    /// Creating edges last means both ends are already in the map.
    /// </summary>
    protected void BuildJalsaTroGraph() {
      Assertion.AssertNotNull(ViewModelGraph, "myViewModelGraph equals null");

      myFullGraph.Clear();
      foreach (var node in ViewModelGraph.Nodes) {
        CreateNodeOrGroup(node);
      }

      foreach (var groupNode in ViewModelGraph.GroupNodes) {
        CreateNodeOrGroup(groupNode);
      }

      foreach (var edge in ViewModelGraph.Edges) {
        if (edge.Target != null) {
          CreateEdge(edge);
        }
      }
    }

    /// <summary>
    /// Returns null if the target is missing or either end is unmapped. Otherwise it adds the edge
    /// to the master graph, tags it, styles it and registers it in both maps.
    /// </summary>
    protected virtual IEdge CreateEdge(IDiagramGraphEdge edge) {
      var sourceYNode = myContentToJalsaTroMapper.TryGetValue(edge.Source) as INode;
      if (edge.Target == null) {
        return null;
      }

      var targetYNode = myContentToJalsaTroMapper.TryGetValue(edge.Target) as INode;
      if (sourceYNode == null || targetYNode == null) {
        return null;
      }

      var yEdge = myFullGraph.CreateEdge(sourceYNode, targetYNode);
      yEdge.Tag = edge;

      var edgeStyle = GetEdgeStyle(edge, yEdge);
      myFullGraph.SetStyle(yEdge, edgeStyle);
      myVisualMapper[yEdge] = edge;
      myContentToJalsaTroMapper[edge] = yEdge;
      return yEdge;
    }

    /// <summary>
    /// The base class returns the default edge style; overrides may return null, and the
    /// RefreshStyles methods then leave the edge unchanged.
    /// </summary>
    [CanBeNull]
    protected virtual IEdgeStyle GetEdgeStyle(IDiagramGraphEdge edge, IEdge yEdge) {
      return myFullGraph.EdgeDefaults.Style;
    }

    /// <summary>
    /// The order matters: the tag and the label must exist before SetNodeSize reads the labels. A
    /// null style keeps the graph default. Calling this twice for the same element creates a second
    /// node and points the maps at the newer one.
    /// </summary>
    protected virtual INode CreateNodeOrGroup(IDiagramGraphElement node) {
      var yNode = myFullGraph.CreateNode();
      AssignTag(node, yNode);
      AddLabel(node, yNode);
      if (node is IDiagramGroupNode groupNode) {
        myGroupNodes[groupNode] = yNode;
      }

      var nodeStyle = GetNodeStyle(node, yNode);
      if (nodeStyle != null) {
        myFullGraph.SetStyle(yNode, nodeStyle);
      }

      SetNodeSize(node, yNode);
      myContentToJalsaTroMapper[node] = yNode;

      myVisualMapper[yNode] = node;

      return yNode;
    }

    protected virtual void AssignTag(IDiagramGraphElement node, INode yNode) {
      yNode.Tag = node;
    }

    /// <summary>
    /// A group label goes at the interior top with GroupNodeLabelStyle. It is added to the
    /// displayed graph when the node is there and expanded, and to FullGraph otherwise. A non-group
    /// label always goes on FullGraph, styled by GetNodeLabelStyle.
    /// </summary>
    protected virtual void AddLabel(IDiagramGraphElement node, INode yNode) {
      var graph = FullGraph;
      if (node is IDiagramGroupNode groupNode) {
        if (myCurrentFoldingGraph.Graph.Contains(yNode) && myCurrentFoldingGraph.IsExpanded(yNode)) {
          graph = GraphControl.Graph;
        }
        graph.AddLabel(yNode, InteriorLabelModel.North, GroupNodeLabelStyle, groupNode.Name);

        return;
      }

      var nodeName = GetNonGroupNodeName(node);

      var label = myFullGraph.AddLabel(yNode, nodeName);
      var nodeLabelStyle = GetNodeLabelStyle(node, label);
      myFullGraph.SetStyle(label, nodeLabelStyle);
    }

    /// <summary>
    /// Called for every new node in UpdateJalsaTroGraph; groupNode is null when the node is not a
    /// group.
    /// </summary>
    protected virtual void CollapaseNodeIfNeeded(IDiagramGroupNode groupNode, INode yNode) { }

    protected virtual string GetNonGroupNodeName(IDiagramGraphElement node) {
      return node.Name;
    }

    protected virtual ILabelStyle GetNodeLabelStyle(IDiagramGraphElement node, ILabel label) {
      if (node is IDiagramGroupNode) {
        return GroupNodeLabelStyle;
      }

      return ItemNodeLabelStyle;
    }

    protected virtual INodeStyle GetNodeStyle(IDiagramGraphElement diagramNode, INode yNode) {
      return RegularItemNodeStyle;
    }

    /// <summary>
    /// Must run after FoldGraph, because that is where GraphControl.Graph becomes the folding view
    /// that receives the mapper.
    /// </summary>
    private void InitGraphMappers() {
      if (FullGraph == null) {
        return;
      }

      GraphControl.Graph.Tags.SetMapper(VisualMapperTag, myVisualMapper);
    }

    /// <summary>
    /// Master nodes of the diff's new elements; edges and unmapped elements are skipped.
    /// </summary>
    internal IEnumerable<INode> GetAffectedNodes(GraphDiff graphDiff) {
      var jalsaTroNodes = new LocalList<INode>();
      foreach (var content in graphDiff.NewElements) {
        if (myContentToJalsaTroMapper.ContainsKey(content)) {
          var jalsaTroNode = myContentToJalsaTroMapper[content] as INode;
          if (jalsaTroNode != null) {
            jalsaTroNodes.Add(jalsaTroNode);
          }
        }
      }

      return jalsaTroNodes.ResultingList();
    }

    /// <summary>
    /// Keeps myIncrementalNodes, so an incremental layout runs if nodes were queued. Both refresh
    /// calls are batched within 0.3 s.
    /// </summary>
    public virtual void RefreshLayoutIncremental() {
      myDoLayoutGroupingEvent.FireIncoming();
    }

    /// <summary>
    /// Emptying the list makes RefreshLayoutInternal choose a full layout.
    /// </summary>
    public virtual void RefreshLayoutAll() {
      myIncrementalNodes.Clear();
      myDoLayoutGroupingEvent.FireIncoming();
    }

    /// <summary>
    /// Iterates a snapshot and skips nodes that an earlier collapse in the same loop removed from
    /// the view. The full layout runs immediately rather than being queued.
    /// </summary>
    public void CollapseAll() {
      foreach (var node in GraphControl.Graph.Nodes.ToList()) {
        if (!myCurrentFoldingGraph.Graph.Contains(node)) {
          continue;
        }

        if (node.Tag is IDiagramGroupNode) {
          myCurrentFoldingGraph.Collapse(node);
        }
      }

      LayoutAll();
    }

    /// <summary>
    /// Expands every group in the snapshot, including nested groups that the expansion reveals,
    /// then lays out at once.
    /// </summary>
    public void ExpandAll() {
      foreach (var node in GraphControl.Graph.Nodes.ToList()) {
        if (node.Tag is IDiagramGroupNode) {
          ExpandNodeRecursive(node);
        }
      }

      LayoutAll();
    }

    /// <summary>
    /// Each selected node contributes the non-group nodes beneath it, or itself if it is a leaf. A
    /// leaf selected together with its group therefore appears twice.
    /// </summary>
    public ICollection<IDiagramGraphNode> GetSelectedLeafNodes() {
      var elements = new LocalList<IDiagramGraphNode>();
      foreach (var node in Selection.SelectedNodes) {
        if (node.Tag is IDiagramGraphElement selectedElement) {
          elements.AddRange(GetNestedItemsRecursive(selectedElement));
        }
      }

      return elements.ResultingList();
    }

    /// <summary>
    /// Every selected item whose Tag is a diagram element, including edges; untagged items are
    /// skipped.
    /// </summary>
    public virtual ICollection<IDiagramGraphElement> GetSelectedElements() {
      var elements = new LocalList<IDiagramGraphElement>();
      foreach (var selectedModelItem in Selection) {
        switch (selectedModelItem.Tag) {
          case IDiagramGraphElement node:
            elements.Add(node);
            break;
        }
      }

      return elements.ResultingList();
    }

    /// <summary>
    /// A bottom-to-top hierarchic layout with orthogonal routing, 20 units between nodes, and a
    /// simplex node placer that straightens edges.
    /// </summary>
    protected virtual void InitializeLayouters() {
      myLayouters.Clear();
      var layouter = new IncrementalHierarchicLayouter {
        Orientation = zaldaNia.jalsaTro.Layout.LayoutOrientation.BottomToTop,
        OrthogonalRouting = true,
        AutomaticEdgeGrouping = true,
        OrthogonalEdgeRouter = { MinimumFirstSegmentLength = 40, MinimumLastSegmentLength = 10 },
        NodeToNodeDistance = 20
      };
      myLayouters.Add(layouter);

      var nodePlacer = new SimplexNodePlacer {BaryCenterMode = true};
      layouter.NodePlacer = nodePlacer;
      nodePlacer.StraightenEdges = true;
    }

    /// <summary>
    /// Sets myIsLayouting, which only Align's finish handler clears again.
    /// </summary>
    protected virtual void LayoutAll() {
      myIsLayouting = true;
      myLayouters[LayoutIndex].ApplyLayoutTo(GraphControl.Graph);

      Align(myLayouters[LayoutIndex]);
    }

    /// <summary>
    /// Does nothing during a layout. It marks only the edges at the given nodes and at their
    /// children in the folding hierarchy, never the nodes. It then runs PartialLayouter
    /// synchronously, unmarks the edges and fits the view.
    /// </summary>
    public virtual void LayoutEdgesAtNodes(List<INode> affectedNodes) {
      if (myIsLayouting) {
        return;
      }

      var edges = new JetHashSet<IEdge>();
      var partialEdgeMapper = GraphControl.Graph.Tags.GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);


      foreach (var node in affectedNodes) {
        edges.AddRange(GraphControl.Graph.GetEdges(node));
        var childNodes = myCurrentFoldingGraph.Hierarchy.GetChildren(node);
        foreach (var childNode in childNodes) {
          edges.AddRange(GraphControl.Graph.GetEdges(childNode));
        }
      }

      foreach (var edge in edges) {
        partialEdgeMapper[edge] = true;
      }

      var layoutData = new PartialLayouter {
        ConsiderNodeAlignment = true,
        ApplyGroupNodeSizes = true,
        MinimumGroupHeight = 10,
        SubgraphPartitionMode = PartitionMode.Single,
        SubgraphFlowDirection = zaldaNia.jalsaTro.Layout.Partial.FlowDirection.TopToBottom
      };
      myIsLayouting = true;
      layoutData.ApplyLayoutTo(GraphControl.Graph);
      foreach (var node in edges) {
        partialEdgeMapper[node] = false;
      }

      myIsLayouting = false;
      GraphControl.FitContent4();
    }

    /// <summary>
    /// The layout runs inside a 200 ms animation that fits the view to its bounds with 30-unit insets.
    /// The finish handler is the only place that resets myIsLayouting after LayoutAll.
    /// </summary>
    protected virtual void Align(ILayoutStage layouter) {
      var fitContentAnimationLayout =
        new LayoutRunner(GraphControl, layouter) {
          Duration = TimeSpan.FromMilliseconds(200),
          TargetBoundsInsets = new InsetsD(30),
          UseTargetBounds = true,
          AnimateViewport = true,
          FinishHandler = (sender, args) => { myIsLayouting = false; }
        };

      fitContentAnimationLayout.Start();

      GraphControl.FitContent4();
    }

    /// <summary>
    /// Depth-first: a group contributes the leaves beneath it, a leaf contributes itself, and an
    /// edge contributes nothing. Example: G{A, H{B}} gives [A, B].
    /// </summary>
    public ICollection<IDiagramGraphNode> GetNestedItemsRecursive(IDiagramGraphElement element) {
      var nodes = new LocalList<IDiagramGraphNode>();

      if (element is IDiagramGroupNode group) {
        foreach (var nestedItem in group.NestedElements) {
          var nestedItems = GetNestedItemsRecursive(nestedItem);
          nodes.AddRange(nestedItems);
        }
      }

      if (!(element is IDiagramGraphNode node)) {
        return nodes.ResultingList();
      }

      if (!(node is IDiagramGroupNode)) {
        nodes.Add(node);
      }

      return nodes.ResultingList();
    }

    private void Delete(object sender, EventArgs e) {
      ICollection<IDiagramGraphElement> selectedElements = GetSelectedElements();
      ItemDeletedSignal.Fire(selectedElements);
    }

    /// <summary>
    /// Expanding first makes the children visible in the hierarchy before recursing into child
    /// groups.
    /// </summary>
    private void ExpandNodeRecursive(INode selectedNode) {
      myCurrentFoldingGraph.Expand(selectedNode);
      var childNodes = myCurrentFoldingGraph.Hierarchy.GetChildren(selectedNode);
      foreach (var childNode in childNodes) {
        if (childNode.Tag is IDiagramGroupNode) {
          ExpandNodeRecursive(childNode);
        }
      }
    }

    /// <summary>
    /// Replaces the whole selection; unmapped elements are skipped.
    /// </summary>
    public void Select(IEnumerable<IDiagramGraphElement> graphElements) {
      GraphControl.Selection.Clear();
      foreach (var element in graphElements) {
        var content =myContentToJalsaTroMapper.TryGetValue(element);
        if (content != null) {
          GraphControl.Selection.SetSelected(content, true);
        }
      }
    }

    /// <summary>
    /// Replaces myIncrementalNodes with the view nodes of the diff's new elements; edges and
    /// elements hidden by folding are left out. The layout itself is batched.
    /// </summary>
    public void QueueIncrementalLayout(GraphDiff diff, int previousNodesCount) {
      var elements = new List<INode>();
      foreach (var diffElement in diff.NewElements) {
        var content = myContentToJalsaTroMapper.TryGetValue(diffElement);
        if (content != null) {
          var foldedNode = myCurrentFoldingGraph.FindLocalItem(content) as INode;
          if (foldedNode!=null) {
            elements.Add(foldedNode);
          }
          
        }
      }

      myIncrementalNodes = elements;

      RefreshLayoutIncremental();
    }

    /// <summary>
    /// More than 150 queued nodes fall back to a full layout, so 150 runs incrementally and 151
    /// does not. Otherwise each new node gets a layer hint, and the edges at it and at its children
    /// get sequence hints. The layout is then morphed over 0.8 s, and the callback removes the hint
    /// mapper and clears myIsLayouting.
    /// </summary>
    protected virtual void LayoutIncrementalInternal() {
      if (myIsLayouting) {
        return;
      }

      if (myIncrementalNodes.Count > 150) {
        LayoutAll();
        return;
      }

      var layouter = new IncrementalHierarchicLayouter {
        OrthogonalRouting = true,
        AutomaticEdgeGrouping = true,
        Orientation = zaldaNia.jalsaTro.Layout.LayoutOrientation.BottomToTop,
        NodePlacer = new SimplexNodePlacer {BaryCenterMode = true, StraightenEdges = true}
      };
      var incrementalHintsDict = new DefaultKeyMap<IModelItem, object>();
      GraphControl.Graph.Tags.SetMapper(IncrementalHierarchicLayouter.IncrementalHintsDpKey, incrementalHintsDict);
      var incrementalHintsFactory = layouter.GetIncrementalHints();
      foreach (var node in myIncrementalNodes) {
        incrementalHintsDict[node] = incrementalHintsFactory.GetNodeLayerHint(node);
      }

      var incrementalEdges = new JetHashSet<IEdge>();
      foreach (var node in myIncrementalNodes) {
        incrementalEdges.AddRange(GraphControl.Graph.GetEdges(node));
        var childNodes = myCurrentFoldingGraph.Hierarchy.GetChildren(node);
        foreach (var childNode in childNodes) {
          incrementalEdges.AddRange(GraphControl.Graph.GetEdges(childNode));
        }
      }

      foreach (var edge in incrementalEdges) {
        incrementalHintsDict[edge] = incrementalHintsFactory.GetEdgeSequenceHint(edge);
      }

      myIsLayouting = true;
      layouter.LayoutMode = BuildMode.Incremental;
      GraphControl.MorphLayoutControl(layouter, TimeSpan.FromSeconds(0.8), (sender, e) => {
        GraphControl.Graph.Tags.RemoveMapper(IncrementalHierarchicLayouter.IncrementalHintsDpKey);
        myIsLayouting = false;
      });

      myIncrementalNodes.Clear();
    }

    public virtual Control WindowControl {
      get { return myGraphControlWindowBase; }
    }

    public ISelectionModel Selection {
      get {
        return mySelection;
      }
    }

    /// <summary>
    /// Marks the given nodes and the edges at them and at their children, runs PartialLayouter
    /// synchronously, then unmarks all of them. Unlike LayoutEdgesAtNodes, it does not check
    /// myIsLayouting first.
    /// </summary>
    public void LayoutNodes(ICollection<INode> nodesToLayout) {
      var partialNodeMapper = GraphControl.Graph.Tags.GetMapper<INode, bool>(PartialLayouter.PartialNodesDpKey);
      var partialEdgeMapper = GraphControl.Graph.Tags.GetMapper<IEdge, bool>(PartialLayouter.PartialEdgesDpKey);
      var edges = new JetHashSet<IEdge>();
      foreach (var node in nodesToLayout) {
        edges.AddRange(GraphControl.Graph.GetEdges(node));
        var childNodes = myCurrentFoldingGraph.Hierarchy.GetChildren(node);
        foreach (var childNode in childNodes) {
          edges.AddRange(GraphControl.Graph.GetEdges(childNode));
        }
      }
      foreach (var node in nodesToLayout) {
        partialNodeMapper[node] = true;
      }
      foreach (var edge in edges) {
        partialEdgeMapper[edge] = true;
      }

      var layoutData = new PartialLayouter {ConsiderNodeAlignment = true, ApplyGroupNodeSizes = true, MinimumGroupHeight = 5};
      myIsLayouting = true;
      layoutData.ApplyLayoutTo(GraphControl.Graph);
      
      foreach (var node in nodesToLayout) {
        partialNodeMapper[node] = false;
      }
      foreach (var edge in edges) {
        partialEdgeMapper[edge] = false;
      }
      myIsLayouting = false;
      GraphControl.FitContent4();
    }


    /// <summary>
    /// Empties the master, displayed, grouped and folding-view graphs and all maps, and leaves an
    /// empty view-model. The null checks allow the call from DisposeResources.
    /// </summary>
    public virtual void ClearGraph() {
      FullGraph.Clear();
      if (GraphControl != null) {
        GraphControl.Graph.Clear();
      }

      if (myGroupedGraph != null && myGroupedGraph.Graph != null) {
        myGroupedGraph.Graph.Clear();
      }

      myGroupNodes.Clear();
      myContentToJalsaTroMapper.Clear();
      myVisualMapper.Clear();
      if (myCurrentFoldingGraph != null && myCurrentFoldingGraph.Graph != null)
        myCurrentFoldingGraph.Graph.Clear();
      ViewModelGraph = new SimpleDiagramGraph();
      if (GraphControl != null) {
        GraphControl.Invalidate();
      }
    }

    /// <summary>
    /// Configures the shared router for orthogonal routing. The same instance is returned on each
    /// call, so these settings stay on it.
    /// </summary>
    protected EdgeRouter PolylineEdgeRouter() {
      var router = GetEdgeRouter();
      router.RoutingStyle = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.RoutingStyle.Orthogonal;

      var orthogonalEdgeRouter = router.PolylineEdgeRouterData;
      var segmentLabeling = orthogonalEdgeRouter.SegmentLabelingData;
      segmentLabeling.Cost = 3;
      segmentLabeling.SpecialCost = 0;


      orthogonalEdgeRouter.EdgeToEdgeDistance = 20;
      orthogonalEdgeRouter.EdgeToNodeDistance = 5;
      orthogonalEdgeRouter.MinimumBridgeDistance = 0;
      orthogonalEdgeRouter.OneBendPerHorizontalSegmentNodeDistance = 0;

      router.MinimumDistanceForParallelEdges = 30;


      router.Grid = null;
      router.DisconnectedEdgeLabelingEnabled = false;
      router.StraightenMultiBends = true;
      router.PenaltyThreshold = 90;

      orthogonalEdgeRouter.DimensionFreeScopeStyle = DimensionFreeScopeStyle.AllNodes;
      return router;
    }

    public void PrintCurrentTime() {
    }

    private EdgeRouter GetEdgeRouter() {
      if (myEdgeRouter == null) {
        myEdgeRouter = new EdgeRouter();
      }

      return myEdgeRouter;
    }

    /// <summary>
    /// Rebuilds all styles, the layout event and the layouters for the current theme. Existing
    /// items keep their old style objects until they are restyled, for example by RefreshStyles.
    /// </summary>
    public void ReInitColorsAndStyles() {
      InitializeStyles();
    }
  }
}
