using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using System.ComponentModel;
using System.Windows.Input;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Abstract base class for dragging an edge's port.
  /// </summary>
  public abstract class EdgeEndDragInputMode : IHandle, IPoint
  {
    // The edge that is being edited
    private readonly IEdge edge;
    // True, if the the handle's location is the source port; otherwise, false.
    private readonly bool sourceEnd;
    // the current location
    private PointD location;
    // the graph this drag has started in
    [CanBeNull]
    private readonly IGraph graph;
    // true, iff we are initialized
    private bool initialized;
    // The edge providing a preview of the new port
    [CanBeNull]
    private FoldedEdge dummyEdge;
    // The canvas object of the original edge that has been hidden
    private ICanvasObject hiddenVisual;
    // The IInputModeContext this drag has been started with
    [CanBeNull]
    private IInputModeContext inputModeContext;
    // The canvas object that visualizes the dummy edge
    private ICanvasObject dummyVisual;
    /// <summary>
    /// Set only while a dummy edge is shown. Commit or Cancel ends it and sets it to null, so each
    /// undo unit is closed exactly once.
    /// </summary>
    private PortMoveUndoRecorder recorder;
    // true, if the selection feedback of the edge has been removed
    private bool selectionRemoved;
    private HandleType type;
    private Cursor cursor;
    private bool showDummyEdge = true;

    /// <summary>
    /// Creates a new EdgeEndDragInputMode instance.
    /// </summary>
    /// <param name="graph">The graph</param>
    /// <param name="edge">The edge.</param>
    /// <param name="sourceEnd">Indicating whether this handle is used to modify the source (<c>true</c>) or target (<c>false</c>) end point of the edge.</param>
    protected EdgeEndDragInputMode([CanBeNull] IGraph graph, [NotNull] IEdge edge, bool sourceEnd)
    {
      this.graph = graph;
      this.edge = edge;
      this.sourceEnd = sourceEnd;
    }

    #region Non-API

    /// <summary>
    /// Whether the SOURCE end point of the edge is modified; otherwise, the TARGET end point will modified.
    /// </summary>
    protected bool SourceEnd
    {
      get { return sourceEnd; }
    }

    /// <summary>
    /// Gets the edge for which a port is dragged
    /// </summary>
    [NotNull]
    protected IEdge Edge
    {
      get { return edge; }
    }

    /// <summary>
    /// Gets the dummy edge used for previewing the port at the current mouse location.
    /// </summary>
    [CanBeNull]
    protected FoldedEdge DummyEdge
    {
      get { return dummyEdge; }
    }

    #endregion

    #region API

    /// <summary>
    /// Gets or sets whether to show a dummy edge while dragging the edge port. The default is true.
    /// </summary>
    /// <remarks>This property is mainly intended to be used by subclasses
    /// that will override <see cref="InitializeDrag"/> and supply their own
    /// visual interaction.</remarks>
    [DefaultValue(true)]
    public bool ShowDummyEdge
    {
      get { return showDummyEdge; }
      set { showDummyEdge = value; }
    }

    /// <summary>
    /// Gets or sets the current input mode context.
    /// </summary>
    [CanBeNull]
    protected IInputModeContext InputModeContext
    {
      get { return inputModeContext; }
      set { inputModeContext = value; }
    }

    /// <summary>
    /// Creates an edge instance used for providing a preview of the new port's location.
    /// The default implementation creates a plain, empty edge.
    /// </summary>
    /// <returns>a new dummy edge.</returns>
    [NotNull]
    protected virtual FoldedEdge CreateDummyEdge()
    {
      return new FoldedEdge((IPort) null, (IPort) null);
    }

    /// <summary>
    /// Configures the <paramref name="dummy"/> used for previewing the new port's location.
    /// </summary>
    /// <param name="dummy">the edge provided by <see cref="CreateDummyEdge"/>.</param>
    /// <param name="edge">The original edge used when initializing the drag.</param>
    protected virtual void CopyEdgeToDummy([NotNull] FoldedEdge dummy, [NotNull] IEdge edge)
    {
      // Fresh ports are used so that moving the dummy's ends never changes the real edge's ports;
      // owner and parameter are kept so it is drawn in the same place.
      dummy.SourcePort = new Port(edge.SourcePort.LocationModelParameter, edge.SourcePort.Owner) { Tag = edge.SourcePort.Tag };
      dummy.TargetPort = new Port(edge.TargetPort.LocationModelParameter, edge.TargetPort.Owner) { Tag = edge.TargetPort.Tag };
      // The bends are shared, not copied, so the preview follows bend changes made while dragging.
      dummy.Bends = edge.Bends;
      dummy.Style = edge.Style;
      dummy.Tag = edge.Tag;
    }

    /// <summary>
    /// Creates a visual creator for the visual interaction.
    /// </summary>
    /// <param name="dummy">the dummy edge.</param>
    /// <returns>an edge visual creator that visualizes the dummy edge.</returns>
    protected virtual IVisualCreator CreateDummyVisualCreator(FoldedEdge dummy)
    {
      return new DummyEdgeVisualCreator(this);
    }

    /// <summary>
    /// Hides the visual of the original edge and removes its selection feedback.
    /// </summary>
    /// <param name="context">the current input mode context.</param>
    /// <param name="edge">the edge to take care of.</param>
    protected virtual void HideOriginalEdge([NotNull] IInputModeContext context, [NotNull] IEdge edge)
    {
      hiddenVisual = null;
      GroupedGraphDrawer drawer = context.Get<GroupedGraphDrawer>();
      if (drawer == null)
      {
        GraphControl control = context.CanvasControl as GraphControl;
        if (control != null)
        {
          drawer = control.GraphModelManager;
        }
      }
      if (drawer != null)
      {
        ICanvasObject canvasObject = drawer.GetCanvasObject(edge);
        // Only a visual that is visible is hidden and remembered, so Restore never shows an edge
        // that was already hidden.
        if (canvasObject != null && canvasObject.Visible)
        {
          canvasObject.Visible = false;
          hiddenVisual = canvasObject;
        }
      }

      SelectionInstaller<IModelItem> paintManager = context.Get<SelectionInstaller<IModelItem>>();
      if (paintManager == null)
      {
        GraphControl graphControl = context.CanvasControl as GraphControl;
        if (graphControl != null)
        {
          paintManager = graphControl.SelectionPaintManager;
        }
      }
      if (paintManager == null)
      {
        selectionRemoved = false;
        return;
      }
      // The flag records whether feedback was removed, so Restore adds it back only in that case.
      selectionRemoved = paintManager.SelectionModel.IsSelected(edge);
      if (selectionRemoved)
      {
        paintManager.RemoveSelection(edge);
      }
    }

    /// <summary>
    /// Shows the original edge again and restores its selection feedback.
    /// </summary>
    /// <param name="edge">the edge to take care of.</param>
    /// <param name="canvas">the canvas instance</param>
    protected virtual void RestoreOriginalEdge([NotNull] IEdge edge, [CanBeNull] CanvasControl canvas)
    {
      if (hiddenVisual != null)
      {
        hiddenVisual.Visible = true;
        hiddenVisual = null;
      }
      if (selectionRemoved)
      {
        selectionRemoved = false;
        GraphControl graphControl = canvas as GraphControl;
        SelectionInstaller<IModelItem> paintManager = null;
        if (graphControl != null)
        {
          paintManager = graphControl.SelectionPaintManager;
        }
        // Feedback is added back only if the edge is still selected, so a selection change made
        // during the drag is respected.
        if (paintManager != null && paintManager.SelectionModel.IsSelected(edge))
        {
          paintManager.AddSelection(edge);
        }
      }
    }

    /// <summary>
    /// Sets the current location.
    /// </summary>
    protected virtual void SetPosition(PointD location)
    {
      this.location = location;
    }
    #endregion

    #region IHandle implementations

    /// <summary>
    /// Returns the current location of the handle.
    /// </summary>
    /// <seealso cref="IHandle.Location"/>
    public virtual IPoint Location
    {
      get { return this; }
    }

    /// <summary>
    /// Gets or sets the type of the handle.
    /// </summary>
    public virtual HandleType Type
    {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Gets the cursor to display when the mouse hovers over this handle.
    /// </summary>
    public virtual Cursor Cursor
    {
      get { return cursor; }
      set { cursor = value; }
    }

    /// <summary>
    /// Gets the X coordinate of the handle's location.
    /// </summary>
    double IPoint.X
    {
      get
      {
        // Until the drag starts, the handle reports the live port location; afterwards it reports
        // the dragged location.
        if (initialized)
        {
          return location.X;
        }
        IPort port = sourceEnd ? edge.SourcePort : edge.TargetPort;
        return port.Location.X;
      }
    }

    /// <summary>
    /// Gets the Y coordinate of the handle's location.
    /// </summary>
    double IPoint.Y
    {
      get
      {
        if (initialized)
        {
          return location.Y;
        }
        IPort port = sourceEnd ? edge.SourcePort : edge.TargetPort;
        return port.Location.Y;
      }
    }

    /// <summary>
    /// Called when dragging has been started
    /// </summary>
    /// <param name="inputModeContext">the current input mode context</param>
    public virtual void InitializeDrag(IInputModeContext inputModeContext)
    {
      this.inputModeContext = inputModeContext;
      IPoint portLocation = sourceEnd ? edge.SourcePort.Location : edge.TargetPort.Location;
      location = portLocation.ToPointD();
      // This must be set before Location is passed to the recorder and snapping below, so they
      // read the drag location.
      initialized = true;
      CanvasControl canvas = inputModeContext.CanvasControl;
      dummyVisual = null;
      recorder = null;
      // Without a canvas, or with the dummy turned off, no recorder is made, so this base class
      // never moves the port and the drag only tracks the location.
      if (showDummyEdge && canvas != null)
      {
        dummyEdge = CreateDummyEdge();
        CopyEdgeToDummy(dummyEdge, edge);
        HideOriginalEdge(inputModeContext, edge);

        // Add a CanvasObject that will visualize the dummy while dragging
        dummyVisual = canvas.Add(CreateDummyVisualCreator(dummyEdge), CanvasStyleDescriptor.Instance);
        recorder = PortMoveUndoRecorder.Create(inputModeContext, Location, sourceEnd, edge, false);

        OrthogonalEdgeEditingInputMode orthogonalMode = inputModeContext.Get<OrthogonalEdgeEditingInputMode>();
        // The edge is registered only while orthogonal editing is still initializing; after that
        // it would be too late.
        if (orthogonalMode != null && orthogonalMode.IsInitializing)
        {
          orthogonalMode.AddLockedPortEdge(edge);
        }
        if (orthogonalMode == null)
        {
          // With no orthogonal mode, the bridge still locks the port edge so it keeps its
          // orthogonal layout.
          OrthogonalEdgeEditingInputMode.LockedPortEdgeBridge bridge = inputModeContext.Get<OrthogonalEdgeEditingInputMode.LockedPortEdgeBridge>();
          if (bridge != null)
          {
            bridge.LockPortEdge(edge);
          }
        }

        SnapController snapController = inputModeContext.Get<SnapContext>() as SnapController;
        if (snapController != null && snapController.IsInitializing)
        {
          // This takes part in snapping only during the snap controller's initialization phase.
          snapController.AddEdgeEndMove(new EdgeEndMove(edge, sourceEnd, this.ToPointD(), PortMovementModes.NonLinearMove, Location));
        }
      }
    }

    /// <summary>
    /// Called every time the mouse moves
    /// </summary>
    public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      PointD oldLocation = new PointD(Location);
      SetPosition(newLocation);
      if (recorder != null)
      {
        recorder.Update();
      }
      // Reports whether the visible location changed, so a subclass that rounds or clamps in
      // SetPosition can turn a move into no change.
      return oldLocation != new PointD(Location);
    }

    /// <summary>
    /// Called before the current gesture is cancelled.
    /// </summary>
    public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
    {
      // The handle is reset before the recorder is cancelled, so the rollback sees the original
      // location.
      SetPosition(originalLocation);
      if (recorder != null)
      {
        recorder.Cancel();
        recorder = null;
      }

      CleanUpDrag(inputModeContext);
      this.inputModeContext = null;
    }

    /// <summary>
    /// Moves the port to the new location.
    /// </summary>
    public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      if (recorder != null)
      {
        recorder.Commit();
        recorder = null;
      }

      CleanUpDrag(inputModeContext);
      this.inputModeContext = null;
    }

    /// <summary>
    /// Restoring depends on dummyVisual, so when no dummy was shown, the original edge was never
    /// hidden.
    /// </summary>
    private void CleanUpDrag(IInputModeContext context)
    {
      if (dummyVisual != null)
      {
        RestoreOriginalEdge(edge, context.CanvasControl);
        dummyVisual.Remove();
        dummyVisual = null;
      }

      // After this, X and Y read the real port again, which by then has been committed or rolled
      // back.
      initialized = false;
    }

    /// <summary>
    /// Gets the graph this drag works on.
    /// </summary>
    [CanBeNull]
    protected virtual IGraph ResolveGraph([CanBeNull] IInputModeContext modeContext)
    {
      if (this.graph != null)
      {
        return this.graph;
      }

      if (modeContext != null)
      {
        return GraphExtensions.GetGraph(modeContext);
      }

      return null;
    }

    /// <summary>
    /// Creates the visual for the edge displaying a port preview.
    /// </summary>
    private class DummyEdgeVisualCreator : IVisualCreator
    {
      private readonly EdgeEndDragInputMode parent;

      public DummyEdgeVisualCreator(EdgeEndDragInputMode parent)
      {
        this.parent = parent;
      }

      #region IVisualCreator Members

      public System.Windows.Media.Visual CreateVisual(IPaintContext ctx)
      {
        // Each call reads the current dummyEdge, so a new dummy from a later InitializeDrag is
        // drawn without a new creator.
        var igedge = parent.dummyEdge;
        return igedge.Style.Renderer.GetVisualCreator(igedge, igedge.Style).CreateVisual(ctx);
      }

      public System.Windows.Media.Visual UpdateVisual(IPaintContext ctx, System.Windows.Media.Visual oldVisual)
      {
        var igedge = parent.dummyEdge;
        return igedge.Style.Renderer.GetVisualCreator(igedge, igedge.Style).UpdateVisual(ctx, oldVisual);
      }
      #endregion
    }
    #endregion
  }
}
