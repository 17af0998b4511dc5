/*
 * Handles drag-and-drop of a node template (an INode carried as drag data) onto a canvas. On drag
 * enter it takes the dragged node, may start a snap context, and builds a preview copy in a
 * separate DefaultGraph drawn in its own canvas group. Each mouse move passes through snapping
 * into SnappedMousePosition, which moves the preview and later gives the bounds of the created
 * node. Group nodes under the mouse are highlighted and become the parent of the new node. On
 * drop, NodeCreator adds the node to the graph from the input mode context, NodeCreated is raised
 * and focus returns to the canvas.
 */
using System;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Input {
  public class NodeDropInputMode : DragDropBehavior {

    #region Constructors
    /// <summary>A mode that accepts dragged node templates (<see cref="INode"/> data).</summary>
    public NodeDropInputMode() : this(typeof(INode)) {
    }

    /// <summary>
    /// Both constructors set the same defaults: preview and snapping on, no node treated as a group
    /// node, and CreateDroppedNode as the creator.
    /// </summary>
    protected NodeDropInputMode(string expectedDataFormat) : base(expectedDataFormat) {
      this.showNodePreview = true;
      this.snappingEnabled = true;
      // With this default, every drop creates a plain node unless IsGroupNodePredicate is
      // replaced.
      this.isGroupNodePredicate = node => false;
      // Replacing NodeCreator bypasses CreateDroppedNode entirely, including parenting into a
      // group node under the mouse.
      this.NodeCreator = CreateDroppedNode;
    }
    
    protected NodeDropInputMode(Type expectedType) : base(expectedType) {
      this.showNodePreview = true;
      this.snappingEnabled = true;
      this.isGroupNodePredicate = node => false;
      this.NodeCreator = CreateDroppedNode;
    }
    #endregion
    
    #region Fields
    /// <summary>
    /// Lives only in the preview graph, never in the real graph; it is non-null only while a
    /// preview is shown, which SetMousePosition checks before moving it.
    /// </summary>
    private INode previewNode;
    private zaldaNia.jalsaTro.UI.Drawing.GroupedGraphDrawer previewDrawer;
    private zaldaNia.Canvas.ICanvasObjectGroup previewGroup;
    private INode dropNode;
    /// <summary>
    /// The snap context in use for the current drag, or null when snapping does not take part;
    /// unlike snapContext, it is reset by FinishSnapping.
    /// </summary>
    private zaldaNia.Canvas.Input.SnapContext activeSnapContext;
    private bool showNodePreview;
    private bool snappingEnabled;
    private INode highlightedNode;
    private NodeDropCallback nodeCreator;
    private System.Predicate<INode> isGroupNodePredicate;
    public event EventHandler<ItemEventArgs<INode>> NodeCreated;
    private PointD snappedMousePosition;
    private zaldaNia.Canvas.Input.SnapContext snapContext;
    #endregion
    
    #region Properties

    /// <summary>
    /// Called on drop with a fresh context, the target graph, the dragged template and the drop
    /// bounds; a null result suppresses NodeCreated.
    /// </summary>
    [zaldaNia.Support.Annotations.NotNull]
    public NodeDropCallback NodeCreator {
      get { return nodeCreator; }
      set { nodeCreator = value; }
    }
    
    /// <summary>
    /// Only consulted when the target graph has grouping support.
    /// </summary>
    [zaldaNia.Support.Annotations.NotNull]
    public System.Predicate<zaldaNia.jalsaTro.UI.Model.INode> IsGroupNodePredicate {
      get { return isGroupNodePredicate; }
      set { isGroupNodePredicate = value; }
    }

    /// <summary>
    /// Read only at drag enter, so a change takes effect at the next drag.
    /// </summary>
    public bool ShowNodePreview {
      get { return showNodePreview; }
      set { showNodePreview = value; }
    }
    
    /// <summary>
    /// Checked on every mouse move; when false, an active snap context stays subscribed but
    /// positions pass through unchanged.
    /// </summary>
    public bool SnappingEnabled {
      get { return this.snappingEnabled; }
      set { this.snappingEnabled = value; }
    }
    
    /// <summary>
    /// Equals the raw mouse coordinates whenever no snap context is active or snapping is disabled.
    /// </summary>
    public PointD SnappedMousePosition {
      get { return snappedMousePosition; }
      private set { snappedMousePosition = value; }
    }
    
    public override void Cancel() {
      HighlightedNode = null;
      RemovePreview();
      FinishSnapping();
      base.Cancel();
    }
    
    [zaldaNia.Support.Annotations.CanBeNull]
    public SnapContext SnapContext {
      get { return this.snapContext; }
      set { this.snapContext = value; }
    }
    
    [zaldaNia.Support.Annotations.CanBeNull]
    protected zaldaNia.jalsaTro.UI.Model.INode HighlightedNode {
      get { return this.highlightedNode; }
      // Moves the highlight from the old node to the new one via a SelectionInputMode looked up
      // from the context; without one, only the field changes. Assigning the current value does
      // nothing.
      set {
        if (this.highlightedNode != value) {
          zaldaNia.Canvas.Model.SelectionInputMode<zaldaNia.Canvas.Model.IModelItem> currentHighlightManager;
          
          if (InputModeContext != null) {
            currentHighlightManager = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Model.SelectionInputMode<zaldaNia.Canvas.Model.IModelItem>>(InputModeContext);
          }
          else {
            currentHighlightManager = null;
          }
          
          if (this.highlightedNode != null && currentHighlightManager != null) {
            currentHighlightManager.RemoveHighlight(this.highlightedNode);
          }
          
          this.highlightedNode = value;
          
          if (this.highlightedNode != null && currentHighlightManager != null) {
            currentHighlightManager.AddHighlight(this.highlightedNode);
          }
        }
      }
    }
    #endregion
    
    #region Event handling of subclasses

    protected override void RaiseDragEntered(System.Windows.DragEventArgs e) {
      base.RaiseDragEntered(e);

      this.activeSnapContext = SnapContext.FindHandler(SnapContext, InputModeContext);
      // An already initialized context is not used, so this drag runs without snapping.
      if (this.activeSnapContext.IsInitialized) {
        this.activeSnapContext = null;
      }
      this.dropNode = GetDropNode();
      // Non-node data is rejected here, before snapping or preview are set up; later handlers rely
      // on dropNode being null in this case.
      if (this.dropNode == null) {
        e.Effects = System.Windows.DragDropEffects.None;
        return;
      }
      // Collect is subscribed before InitializeDrag so that snap searches during the drag can ask
      // for the node's candidates.
      if (this.activeSnapContext != null) {
        this.activeSnapContext.SnapSearching += this.Collect;
        this.activeSnapContext.InitializeDrag(InputModeContext2.Create((IInputModeOwner)this), SnappedMousePosition);
        this.activeSnapContext.FinishInitialization();
      }
      if (ShowNodePreview) {
        previewNode = null;
        previewDrawer = null;
        // On a GraphControl the preview goes into its input mode group; on other canvases a new
        // group is created.
        if (Canvas is GraphControl) {
          previewGroup = Canvas.CreateGroupIn(((GraphControl)(Canvas)).InputModeGroup);
        } else {
          previewGroup = Canvas.CreateGroup();
        }
        
        previewDrawer = new zaldaNia.jalsaTro.UI.Drawing.GroupedGraphDrawer(Canvas, previewGroup);
        // A separate graph keeps the preview out of the real graph.
        previewDrawer.Graph = new DefaultGraph();
        
        // The preview starts at the origin with the template's size; UpdatePreview then centers it
        // on the snapped position.
        previewNode = previewDrawer.Graph.CreateNode(new RectD(PointD.Origin, zaldaNia.Support.Extensions.RectangleExtensions.GetSize(this.dropNode.Layout)), this.dropNode.Style, this.dropNode.Tag);

        foreach (var label in this.dropNode.Labels) {
          previewDrawer.Graph.AddLabel(previewNode, label.LabelModelParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
        }
        foreach (var port in this.dropNode.Ports) {
          previewDrawer.Graph.AddPort(previewNode, port.LocationModelParameter, port.Style, port.Tag);
        }

        this.UpdatePreview(SnappedMousePosition);
      }
      // Runs after Effects may have been set to None, so a rejected drag gets no highlight.
      UpdateHighlight(e);
    }
    
    protected override void RaiseDragOver(System.Windows.DragEventArgs e) {
      base.RaiseDragOver(e);
      UpdateHighlight(e);
    }
    
    [CanBeNull]
    protected virtual INode GetDropNode() {
      return DropData as INode;
    }
    
    protected override void RaiseDragDropped(System.Windows.DragEventArgs e) {
      // The highlight is cleared first, even when the data is not a node.
      HighlightedNode = null;
      base.RaiseDragDropped(e);

      if (dropNode != null) {
        // Snapping ends before bounds are computed, and the bounds use the last snapped position,
        // not the raw drop point.
        FinishSnapping();
        IGraph graph = GraphExtensions.GetGraph(InputModeContext);
        if (graph != null) {
          INode newNodeDropped = NodeCreator(
            CreateInputModeContext(),
            graph,
            dropNode,
            GetDropBounds(SnappedMousePosition)
          );
          if (newNodeDropped != null) {
            OnNodeCreated(new ItemEventArgs<INode>(newNodeDropped));
          }
          CanvasControl cav = Canvas;
          if (cav != null) {
            // Make sure the Canvas with which the was dropped to the graph has the focus when the drop is completed.
            System.Action focus = null;
            // Focus is deferred through the dispatcher so it runs after the drop handling returns.
            focus = delegate() {
              cav.GetFocusTarget().Focus();
            };
            cav.Dispatcher.BeginInvoke(focus);
          }

        }
        // The preview is removed even when no graph was found.
        RemovePreview();
      }
    }
    
    private IInputModeContext CreateInputModeContext() {
      return InputModeContext2.Create((IInputModeOwner)this);
    }
    #endregion
    
    #region Event handling
    /// <summary>
    /// A second call finds activeSnapContext null and does nothing, so Cancel, drag leave and drop
    /// can all call it.
    /// </summary>
    private void FinishSnapping() {
      if (this.activeSnapContext != null) {
        this.activeSnapContext.SnapSearching -= this.Collect;
        this.activeSnapContext.DragFinished(SnappedMousePosition);
        this.activeSnapContext = null;
      }
    }
    
    [zaldaNia.Support.Annotations.CanBeNull]
    private INode CreateDroppedNode(IInputModeContext context, IGraph graph, INode nodeModel, RectD bounds) {
      IGroupingSupport groupedGraph = GraphExtensions.GetGraphHierarchy(graph);
      
      INode parentNode = null;
      bool isGroupNode;
      if (groupedGraph != null) {
        isGroupNode = IsGroupNodePredicate(nodeModel);
        parentNode = FindGroupNode(groupedGraph);
      }
      else {
        isGroupNode = false;
      }
      
      INode addedNode;
      if (parentNode == null) {
        if (isGroupNode) {
          addedNode = groupedGraph.CreateGroupNode(groupedGraph.Hierarchy.Root, bounds, nodeModel.Style, nodeModel.Tag);
        } else {
          addedNode = graph.CreateNode(bounds, nodeModel.Style, nodeModel.Tag);
        }

        // Add ports and labels from the dropped node
        CopyLabelsAndPorts(graph, nodeModel, addedNode);
      }
      else {
        // Auto-adjust stays suspended for the whole creation, and the parent's bounds are updated
        // explicitly once the labels and ports are in place.
        using (GroupNodeExtensions.SuspendAutoAdjust(groupedGraph)) {
          // The node creation, the copied labels and ports, and the parent bounds update are
          // grouped into one undo unit.
          using (GraphExtensions.CreateUndoUnit(graph, CommandFactory.GetString("NodeDropInputMode.NodeDropped.UndoName"), CommandFactory.GetString("NodeDropInputMode.NodeDropped.RedoName"))) {
            if (isGroupNode) {
              addedNode = groupedGraph.CreateGroupNode(parentNode, bounds, nodeModel.Style, nodeModel.Tag);
            }
            else {
              addedNode = groupedGraph.CreateNode(parentNode, bounds, nodeModel.Style, nodeModel.Tag);
            }
            
            // Add ports and labels from the dropped node
            CopyLabelsAndPorts(graph, nodeModel, addedNode);
            
            // adjust the bounds of the parent group node to its new content
            GroupNodeExtensions.UpdateGroupBounds(groupedGraph, context, parentNode, true);
          }
        }
      }
      return addedNode;
    }
    
    /// <summary>
    /// Each label and port is re-created on the target from the source's parameters, styles, texts,
    /// sizes and tags.
    /// </summary>
    private static void CopyLabelsAndPorts([zaldaNia.Support.Annotations.NotNull] IGraph graph, [zaldaNia.Support.Annotations.NotNull] INode source, [zaldaNia.Support.Annotations.NotNull] INode target) {
      foreach (ILabel label in source.Labels) {
        graph.AddLabel(target, label.LabelModelParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
      }
      foreach (IPort port in source.Ports) {
        graph.AddPort(target, port.LocationModelParameter, port.Style, port.Tag);
      }
    }
    
    [CanBeNull]
    protected virtual INode FindGroupNode([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IGroupingSupport groupedGraph) {

      if (InputModeContext != null) {
        var hitEnumerator = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Drawing.IHitEnumerator<INode>>(InputModeContext);
        if (hitEnumerator != null) {
          System.Collections.Generic.IEnumerator<INode> enumerator = IInputModeOwner.EnumerateHits<INode>(hitEnumerator, zaldaNia.Support.Extensions.PointExtensions.ToPointD(MousePosition), (IInputMode)this, InputModeContext).GetEnumerator();
          while (enumerator.MoveNext()) {
            if (!groupedGraph.Hierarchy.Contains(enumerator.Current)) {
              continue;
            }
            if (groupedGraph.Hierarchy.IsLeaf(enumerator.Current)) {
              continue;
            }
            return enumerator.Current;
          }
        }
      }
      return null;
    }
    
    protected virtual void OnNodeCreated([zaldaNia.Support.Annotations.NotNull] ItemEventArgs<INode> args) {
      if (this.NodeCreated != null) {
        NodeCreated(this, args);
      }
    }
    
    protected override void RaiseDragLeft(System.Windows.DragEventArgs e) {
      base.RaiseDragLeft(e);

      HighlightedNode = null;
      FinishSnapping();
      RemovePreview();
    }
    
    /// <summary>
    /// Guarded by previewDrawer, so repeated calls after the first do nothing.
    /// </summary>
    private void RemovePreview() {
      if (previewDrawer != null) {
        GraphExtensions.Clear(previewDrawer.Graph);
        if (previewGroup != null) {
          previewGroup.Remove();
        }
        previewNode = null;
        previewDrawer = null;
      }
    }
    
    protected override void SetMousePosition(PointD coordinates) {
      // Snapping yields the position used for the preview and the drop; without an active context
      // or with snapping disabled, the raw coordinates are kept.
      SnapState mousePositionHandlerArgs;
      
      if (activeSnapContext != null) {
        if (SnappingEnabled) {
          mousePositionHandlerArgs = activeSnapContext.HandleMove(coordinates);
        } else {
          mousePositionHandlerArgs = new SnapState(coordinates);
        }
      } else {
        mousePositionHandlerArgs = new SnapState(coordinates);
      }

      SnappedMousePosition = mousePositionHandlerArgs.Location;

      base.SetMousePosition(coordinates);
      if (previewNode != null) {
        this.UpdatePreview(SnappedMousePosition);
      }
      // The context is told about the move after the preview update, with both the raw coordinates
      // and the snap result.
      if (activeSnapContext != null && SnappingEnabled) {
        activeSnapContext.Dragged(coordinates, mousePositionHandlerArgs);
      }
    }
    
    private void UpdateHighlight(System.Windows.DragEventArgs dragEventArgs) {
      // A null argument counts as an accepted drag; the highlight is only set when the graph
      // supports grouping.
      IGroupingSupport groupedGraph = GroupNodeExtensions.GetGroupedGraph(InputModeContext);
      if (groupedGraph != null) {
        if (dragEventArgs == null || dragEventArgs.Effects != System.Windows.DragDropEffects.None) {
          HighlightedNode = FindGroupNode(groupedGraph);
        } else {
          HighlightedNode = null;
        }
      } else {
        HighlightedNode = null;
      }
    }
    
    private void UpdatePreview(PointD location) {
      // Only called while a preview exists, since it uses previewDrawer and previewNode directly.
      previewDrawer.Graph.SetBounds(previewNode, GetDropBounds(location));
      
      if (Canvas != null) {
        Canvas.Invalidate();
      }
    }
    
    private RectD GetDropBounds(PointD location) {
      return this.GetNodeBounds(location, zaldaNia.Support.Extensions.RectangleExtensions.GetSize(dropNode.Layout));
    }
    
    /// <summary>
    /// The bounds are centered on the location: for a 60 by 40 template at (100, 50), the result
    /// starts at (70, 30) with size 60 by 40.
    /// </summary>
    protected virtual RectD GetNodeBounds(PointD mouseLocation, SizeD size) {
      return RectD.FromCenter(mouseLocation, size);
    }
    
    protected virtual void Collect(object source, SnapSearchEventArgs args) {
      INode dragData = this.dropNode;
      if (dragData != null) {
        RectD bounds = GetDropBounds(args.NewLocation);
        // Uses the dragged node's own INodeLayoutHandler if its lookup provides one, else the
        // shared NodeSnapper. The preview node is passed along, which is null when no preview is
        // shown.
        INodeLayoutHandler nodeDecorator = zaldaNia.Support.Extensions.LookupExtensions.Get<INodeLayoutHandler>(dragData) ?? NodeSnapper.Instance;
        nodeDecorator.HandleNodeLayout((SnapController)source, args, bounds, previewNode);
      }
    }
    #endregion
  }
}
