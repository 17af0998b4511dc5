namespace zaldaNia.jalsaTro.UI.Model
{
  using System.Collections.Generic;
  using zaldaNia.jalsaTro.UI.Drawing;

  /// <summary>
  /// The registry of the factories that the graph, its defaults and its tables create their items'
  /// default styles with, of the grouping that a graph installs and uninstalls, and of the handles
  /// that an item's lookup gives the input modes. One instance
  /// serves the whole library; it is filled with the default styles when it is first asked for, and
  /// a factory registered later replaces the one of its kind.
  /// </summary>
  public sealed partial class ServiceRegistry
  {
    private static ServiceRegistry instance;

    private CollapsibleNodeStyleFactory collapsibleNodeStyleFactory;
    private LabelStyleFactory labelStyleFactory;
    private PolylineEdgeStyleFactory polylineEdgeStyleFactory;
    private ArrowEdgeStyleFactory arrowEdgeStyleFactory;
    private ShapeNodeStyleFactory shapeNodeStyleFactory;
    private StyledShapeNodeStyleFactory styledShapeNodeStyleFactory;
    private DefaultLabelStyleFactory defaultLabelStyleFactory;
    private readonly GroupingUninstaller groupingUninstaller = new GroupingUninstaller();
    private readonly FoldedEdgeStates foldedEdgeStates = new FoldedEdgeStates();
    private readonly Input.INodeLayoutHandler nodeLayoutHandler = new Input.NodeSnapper();
    private readonly Input.INodeReshapeHandler nodeReshapeHandler = new Input.NodeReshapeSnapper();
    private readonly Input.IPortLocationHandler portLocationHandler = new Input.PortSnapper();

    private readonly GroupNavigationHook groupNavigationHook = new GroupNavigationHook();
    private readonly TypeRegistry typeRegistry = new TypeRegistry();

    private ServiceRegistry()
    {
    }

    /// <summary>The registry, with the default styles registered.</summary>
    public static ServiceRegistry GetInstance()
    {
      if (instance == null)
      {
        var registry = new ServiceRegistry();
        DefaultStyles.RegisterDefaultStyles(registry);
        instance = registry;
      }
      return instance;
    }

    /// <summary>The registry, as <see cref="GetInstance"/>.</summary>
    public static ServiceRegistry GetDefault()
    {
      return GetInstance();
    }

    /// <summary>The registry, as <see cref="GetInstance"/>.</summary>
    public static ServiceRegistry h()
    {
      return GetInstance();
    }

    internal void Register(CollapsibleNodeStyleFactory factory)
    {
      collapsibleNodeStyleFactory = factory;
    }

    internal void Register(LabelStyleFactory factory)
    {
      labelStyleFactory = factory;
    }

    internal void Register(PolylineEdgeStyleFactory factory)
    {
      polylineEdgeStyleFactory = factory;
    }

    internal void Register(ArrowEdgeStyleFactory factory)
    {
      arrowEdgeStyleFactory = factory;
    }

    internal void Register(ShapeNodeStyleFactory factory)
    {
      shapeNodeStyleFactory = factory;
    }

    internal void Register(StyledShapeNodeStyleFactory factory)
    {
      styledShapeNodeStyleFactory = factory;
    }

    internal void Register(DefaultLabelStyleFactory factory)
    {
      defaultLabelStyleFactory = factory;
    }

    /// <summary>The style of new labels of nodes, edges, rows and columns.</summary>
    public LabelStyleFactory GetLabelStyleFactory()
    {
      return labelStyleFactory;
    }

    /// <summary>The style of a graph's new nodes.</summary>
    public ShapeNodeStyleFactory GetNodeStyleFactory()
    {
      return shapeNodeStyleFactory;
    }

    /// <summary>The style of new nodes of the node defaults.</summary>
    public ShapeNodeStyleFactory GetDefaultNodeStyleFactory()
    {
      return shapeNodeStyleFactory;
    }

    /// <summary>The style of a graph's new edges, with an arrow at the target.</summary>
    public ArrowEdgeStyleFactory GetEdgeStyleFactory()
    {
      return arrowEdgeStyleFactory;
    }

    /// <summary>The style of new edges of the edge defaults.</summary>
    public PolylineEdgeStyleFactory GetPolylineEdgeStyleFactory()
    {
      return polylineEdgeStyleFactory;
    }

    /// <summary>The style of a table's rows and columns, drawn with a pen and a brush.</summary>
    public StyledShapeNodeStyleFactory GetStripeStyleFactory()
    {
      return styledShapeNodeStyleFactory;
    }
  
    /// <summary>The style of the group nodes of a hierarchy, drawn with a pen and a brush.</summary>
    public StyledShapeNodeStyleFactory GetGroupNodeStyleFactory()
    {
      return styledShapeNodeStyleFactory;
    }

    /// <summary>The handle that moves a bend by its point, with the given cursor and type.</summary>
    public System.Func<zaldaNia.Canvas.Geometry.IMutablePoint, System.Windows.Input.Cursor, zaldaNia.Canvas.Input.HandleType, IBend, zaldaNia.Canvas.Input.IHandle> GetBendHandleFactory()
    {
      return (point, cursor, handleType, bend) => zaldaNia.Canvas.Input.PointHandle.Create(point, cursor, handleType);
    }

    /// <summary>The creator of the visual of a snap line that an item snaps to.</summary>
    public System.Func<Input.SnapLineVisualCreator> GetSnapLineVisualCreatorFactory()
    {
      return () => new Input.SnapLineVisualCreator();
    }

    /// <summary>The snap lines that a port adds for other ports to line up with.</summary>
    public Input.IItemHandler GetItemHandler()
    {
      return Input.PortSnapLineProvider.Instance;
    }

    /// <summary>The snapping of a dragged port to the ports' snap lines.</summary>
    public Input.IPortLocationHandler GetPortLocationHandler()
    {
      return portLocationHandler;
    }

    public System.Func<IGraph, FoldingManager> GetFoldingManagerFactory()
    {
      return graph => new FoldingManager(graph);
    }

    /// <summary>The folded states of a master edge in the views of a folding manager.</summary>
    public FoldedEdgeStates GetFoldedEdgeProvider()
    {
      return foldedEdgeStates;
    }

    /// <summary>The folded states of a master edge in the views of a folding manager, as <see cref="GetFoldedEdgeProvider"/>.</summary>
    public FoldedEdgeStates GetFoldingSupport()
    {
      return foldedEdgeStates;
    }

    /// <summary>The hook that group navigation asks before it fits the view and tells after it left a group.</summary>
    public GroupNavigationHook GetGroupNavigationHook()
    {
      return groupNavigationHook;
    }

    /// <summary>
    /// The hook of group navigation: <see cref="SkipsFitContent"/> true skips the fit of the view to the content
    /// after a group was entered or left; <see cref="OnGroupExited"/> is told which group was left. The library's
    /// own hook always fits and does nothing more when a group is left.
    /// </summary>
    public class GroupNavigationHook
    {
      public virtual bool SkipsFitContent(Canvas.Input.IInputModeContext context)
      {
        return false;
      }

      public virtual void OnGroupExited(Canvas.Input.IInputModeContext context, IFoldingView view, INode exitedGroup)
      {
      }
    }

    /// <summary>Where a context that doesn't hold a graph gets one from: see <see cref="TypeRegistry"/>.</summary>
    public TypeRegistry GetTypeRegistry()
    {
      return typeRegistry;
    }

    /// <summary>
    /// Gives the graph of a context from the editor input mode that the context belongs to: the
    /// context's parent mode, or the parent of that mode's own context, and so on.
    /// </summary>
    public sealed class TypeRegistry
    {
      public bool ProvidesGraph(Canvas.Input.IInputModeContext context)
      {
        return GetGraph(context) != null;
      }

      public IGraph GetGraph(Canvas.Input.IInputModeContext context)
      {
        while (context != null)
        {
          var editor = context.ParentInputMode as Input.GraphEditorInputMode;
          if (editor != null)
            return editor.Graph;
          var owner = context.ParentInputMode as Canvas.Input.IInputModeOwner;
          context = owner != null ? owner.InputModeContext : null;
        }
        return null;
      }
    }

    /// <summary>The snap lines of a node that the snap controller collects.</summary>
    public Input.IItemHandler GetNodeSnapLineProvider()
    {
      return Input.NodeSnapLineProvider.Instance;
    }

    /// <summary>The snap lines of an edge's segments that the snap controller collects.</summary>
    public Input.IItemHandler GetEdgeSnapLineProvider()
    {
      return Input.SnapLineProvider.Instance;
    }

    /// <summary>
    /// The bend placer of a bend's lookup: none is registered, the snap controller moves bends
    /// itself and asks no bend for one.
    /// </summary>
    public Input.IBendPlacer GetBendPlacer()
    {
      return null;
    }

    /// <summary>The handler that snaps a node's layout while it is moved.</summary>
    public Input.INodeLayoutHandler GetNodeLayoutHandler()
    {
      return nodeLayoutHandler;
    }

    /// <summary>The handler that snaps a node's layout while it is resized.</summary>
    public Input.INodeReshapeHandler GetNodeReshapeHandler()
    {
      return nodeReshapeHandler;
    }

    /// <summary>The locator of an edge's segments where bends are created.</summary>
    public System.Func<IEdge, Input.IEdgeSegmentLocator> GetEdgeSegmentLocatorFactory()
    {
      return edge => new Input.EdgeBendCreator(edge);
    }

    /// <summary>The orthogonal editing of an edge: segment orientations and the cleanup of its bends.</summary>
    public Input.IOrthogonalEdgeEditor GetOrthogonalEdgeEditor()
    {
      return Input.OrthogonalEdgeBendHandler.Instance;
    }

    /// <summary>Installs grouping on a graph that has no hierarchy of its nodes yet: a hierarchy
    /// manager over a new hierarchy of the graph's nodes.</summary>
    public System.Action<IGraph> GetGroupingInstaller()
    {
      return graph => new HierarchyManager(graph);
    }

    /// <summary>Installs grouping on a graph over the hierarchy of its nodes that it holds.</summary>
    public System.Action<IGraph, IHierarchy<INode>> GetHierarchyGroupingInstaller()
    {
      return (graph, hierarchy) => new HierarchyManager(graph, hierarchy);
    }

    /// <summary>Removes the grouping that an installer put on a graph.</summary>
    public GroupingUninstaller GetGroupingUninstaller()
    {
      return groupingUninstaller;
    }

    /// <summary>Removes a graph's grouping, where the installers made it.</summary>
    public sealed class GroupingUninstaller
    {
      /// <summary>Whether <paramref name="groupingSupport"/> is a grouping that the installers made.</summary>
      public bool CanUninstall(object groupingSupport)
      {
        return groupingSupport is HierarchyManager;
      }

      /// <summary>Takes the grouping off its graph.</summary>
      public void Uninstall(object groupingSupport)
      {
        ((HierarchyManager) groupingSupport).Dispose();
      }
    }

    /// <summary>The gesture that resizes a node: its new bounds set through the graph of the input mode's context.</summary>
    public System.Func<INode, Canvas.Input.IResizeGesture> GetNodeResizeGestureFactory()
    {
      return node => new NodeResizeGesture(node);
    }

    /// <summary>
    /// The resize gesture of a node that holds a table: the node's own gesture, wrapped so that the
    /// table's outer leaf stripes follow the node's new bounds (<see cref="Input.TableResizeHandler"/>).
    /// </summary>
    public System.Func<Canvas.Input.IResizeGesture, INode, ITable, Canvas.Input.IResizeGesture> GetTableResizeGestureFactory()
    {
      return (gesture, node, table) => new Input.TableResizeHandler(gesture, node, table);
    }

    /// <summary>
    /// The handle that drags a stripe of a table to another place (a stripe's lookup asks for it): the
    /// reparent mode, which moves the stripe to the place or parent it is dropped at.
    /// </summary>
    public System.Func<IStripe, Canvas.Input.IPositionHandle> GetStripePositionHandleFactory()
    {
      return stripe => new Input.StripeReparentMode2(stripe);
    }

    /// <summary>The style of a node that shows a table (the drag preview of a stripe).</summary>
    public System.Func<ITable, Drawing.INodeStyle> GetTableNodeStyleFactory()
    {
      return table => new Drawing.TableNodeStyle(table);
    }

    /// <summary>The handle that moves a node: its layout moved through the rectangle setter the node's lookup gives.</summary>
    public System.Func<Canvas.Geometry.IRectangle, Canvas.Geometry.IRectangleSetter, INode, Canvas.Input.IPositionHandle> GetNodeMoveHandleFactory()
    {
      return (layout, setter, node) => new RectangleMoveHandle(layout, setter);
    }

    /// <summary>The handles at the given positions that resize a node through its resize gesture.</summary>
    public System.Func<Canvas.Input.IResizeGesture, Canvas.Input.HandlePositions, INode, Canvas.Input.ResizeHandleProvider> GetResizeHandleProviderFactory()
    {
      return (gesture, positions, node) => new GestureHandleProvider(gesture, positions);
    }

    /// <summary>
    /// The handle that drags a port (<see cref="Input.PortDragHandler"/>): the port follows the drag at an absolute
    /// location, snaps where the snap controller lets it, and gets a parameter of its own model when dropped, all in
    /// one undo step.
    /// </summary>
    public System.Func<IPort, Canvas.Input.IHandle> GetPortHandleFactory()
    {
      return port => new Input.PortDragHandler(port);
    }

    private sealed class NodeResizeGesture : Canvas.Input.IResizeGesture
    {
      private readonly INode node;

      internal NodeResizeGesture(INode node)
      {
        this.node = node;
      }

      public Canvas.Geometry.IRectangle Bounds
      {
        get { return node.Layout; }
      }

      public void InitializeResize(Canvas.Input.IInputModeContext inputModeContext)
      {
      }

      public bool HandleResize(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.RectD originalBounds, Canvas.Geometry.Structs.RectD newBounds)
      {
        return SetBounds(inputModeContext, newBounds);
      }

      public void CancelResize(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.RectD originalBounds)
      {
        SetBounds(inputModeContext, originalBounds);
      }

      public void ResizeFinished(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.RectD originalBounds, Canvas.Geometry.Structs.RectD newBounds)
      {
        SetBounds(inputModeContext, newBounds);
      }

      private bool SetBounds(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.RectD bounds)
      {
        IGraph graph = inputModeContext.GetGraph();
        if (graph == null || !graph.Contains(node))
          return false;
        graph.SetBounds(node, bounds);
        return true;
      }
    }

    private sealed class RectangleMoveHandle : Canvas.Input.IPositionHandle
    {
      private readonly Canvas.Geometry.IRectangle layout;
      private readonly Canvas.Geometry.IRectangleSetter setter;

      internal RectangleMoveHandle(Canvas.Geometry.IRectangle layout, Canvas.Geometry.IRectangleSetter setter)
      {
        this.layout = layout;
        this.setter = setter;
      }

      /// <summary>The upper left corner of the layout.</summary>
      public Canvas.Geometry.IPoint Location
      {
        get { return new Canvas.Geometry.Structs.PointD(layout.X, layout.Y); }
      }

      public void InitializeDrag(Canvas.Input.IInputModeContext inputModeContext)
      {
      }

      public bool HandleMove(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.PointD originalLocation, Canvas.Geometry.Structs.PointD newLocation)
      {
        SetPosition(newLocation);
        return true;
      }

      public void CancelDrag(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.PointD originalLocation)
      {
        SetPosition(originalLocation);
      }

      public void DragFinished(Canvas.Input.IInputModeContext inputModeContext, Canvas.Geometry.Structs.PointD originalLocation, Canvas.Geometry.Structs.PointD newLocation)
      {
        SetPosition(newLocation);
      }

      public void SetPosition(Canvas.Geometry.Structs.PointD location)
      {
        setter.SetBounds(location.X, location.Y, layout.Width, layout.Height);
      }
    }

    // Resize handles whose new bounds go to the gesture, in the context they are asked for in.
    private sealed class GestureHandleProvider : Canvas.Input.ResizeHandleProvider
    {
      private readonly Canvas.Input.IResizeGesture gesture;

      internal GestureHandleProvider(Canvas.Input.IResizeGesture gesture, Canvas.Input.HandlePositions positions)
      {
        this.gesture = gesture;
        HandlePositions = positions;
      }

      public override Canvas.Input.IHandle GetHandle(Canvas.Input.IInputModeContext inputModeContext, Canvas.Input.HandlePositions position)
      {
        var handle = Canvas.Input.ResizeHandle.Create(position, gesture.Bounds, new GestureSetter(gesture, inputModeContext));
        handle.MinimumSize = MinimumSize;
        handle.MaximumSize = MaximumSize;
        handle.MinimumEnclosedArea = MinimumEnclosedArea;
        return handle;
      }

      private sealed class GestureSetter : Canvas.Geometry.IRectangleSetter
      {
        private readonly Canvas.Input.IResizeGesture gesture;
        private readonly Canvas.Input.IInputModeContext context;

        internal GestureSetter(Canvas.Input.IResizeGesture gesture, Canvas.Input.IInputModeContext context)
        {
          this.gesture = gesture;
          this.context = context;
        }

        public void SetBounds(double x, double y, double w, double h)
        {
          var bounds = gesture.Bounds;
          gesture.HandleResize(context, new Canvas.Geometry.Structs.RectD(bounds.X, bounds.Y, bounds.Width, bounds.Height),
            new Canvas.Geometry.Structs.RectD(x, y, w, h));
        }
      }
    }

    /// <summary>The folded states of a master edge: for each view of a folding manager, the edge
    /// that stands for it there, with its state.</summary>
    public sealed class FoldedEdgeStates
    {
      public IEnumerable<KeyValuePair<MasterEdgeState, IEdge>> GetFoldedEdges(FoldingManager manager, IEdge masterEdge)
      {
        return manager.GetFoldedEdgeStates(masterEdge);
      }

      public IEnumerable<KeyValuePair<MasterEdgeState, IEdge>> GetFoldedEdgeStates(FoldingManager manager, IEdge masterEdge)
      {
        return manager.GetFoldedEdgeStates(masterEdge);
      }
    }
  }
}
