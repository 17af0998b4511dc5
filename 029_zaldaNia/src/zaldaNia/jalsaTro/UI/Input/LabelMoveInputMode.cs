using System;
using System.ComponentModel;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// Defines a label move interface which updates the label model parameters according to the graphical
  /// position of selected labels.
  /// </summary>
 public class LabelMoveInputMode : zaldaNia.Canvas.Input.MoveInputMode {
    
    /// <summary>
    /// Cached by HitTest for the press that may start a drag and copied into the base
    /// PositionHandler only when the drag actually starts.
    /// </summary>
    private zaldaNia.Canvas.Input.IPositionHandle positionHandler;
    private zaldaNia.jalsaTro.UI.Model.ILabel hitLabel;
    private zaldaNia.jalsaTro.UI.Model.ISelectionModel selection;
    private zaldaNia.jalsaTro.UI.Model.IGraph graph;
    private zaldaNia.jalsaTro.UI.Model.ILabel movedLabel;
    
    private System.Predicate<zaldaNia.jalsaTro.UI.Model.ILabel> shouldBeMovableFromParent;
    private bool useLabelModelParameterFinder = true;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Input.LabelMoveInputMode"/> class.
    /// </summary>
    public LabelMoveInputMode() : 
            this(null, null) {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Input.LabelMoveInputMode"/> class.
    /// </summary>
    /// <param name="graph">The graph to operate on.</param>
    /// <param name="selection">The selection to use.</param>
    public LabelMoveInputMode(IGraph graph, ISelectionModel selection) {
      this.graph = graph;
      this.selection = selection;
    }
    
    /// <summary>
    /// The base handler and movable are cleared so that nothing is moved until HitTest has found a
    /// label; the hit tester is what decides whether this mode can start.
    /// </summary>
    protected override void Initialize() {
      base.Initialize();
      PositionHandler = null;
      Movable = null;
      HitTester = CreateHitTestable();
    }
    
    protected virtual IHitTestable CreateHitTestable() {
      return HitTests.Create(new HitTestDelegate(this.HitTest));
    }
    
    protected virtual bool HitTest(PointD location, zaldaNia.Canvas.ICanvasContext context) {
      // Reset first so that a failed hit never leaves the handler of an earlier hit behind for
      // OnDragStarting.
      positionHandler = null;
      
      ILabel dlabel = GetLabelToMove(location, context);
      if (((dlabel) != (null))) {
        positionHandler = GetPositionHandler(Graph, dlabel);
        // A label with no position handler counts as a miss, so the mode does not claim the
        // gesture.
        if (((positionHandler) != (null))) {
          hitLabel = dlabel;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the label to move by mouse press at the specified location.
    /// </summary>
    /// <param name="location">the hit location</param>
    /// <param name="context">a hit context</param>
    /// <returns>any label or <c>null</c></returns>
    protected virtual ILabel GetLabelToMove(PointD location, zaldaNia.Canvas.ICanvasContext context) {
      ISelectionModel currentSelection = Selection;
      if (currentSelection != null) {
        // Only a single selected label can be moved; with zero or several selected labels the
        // press is never claimed.
        if (currentSelection.SelectedLabels.Count == 1) {
          ILabel label = ReferenceHandleFilter.GetFirst<ILabel>(currentSelection.SelectedLabels);
          if (IsLabelMovable(label, context)) {
            zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style = label.Style;
            // Hit testing goes through the label's own style renderer, so the grab area matches
            // the drawn shape of the label rather than its bounds.
            zaldaNia.Canvas.Drawing.IHitTestable hitTestable = style.Renderer.GetHitTestable(label, style);
            if (hitTestable.IsHit(location, context)) {
              return label;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns <c>true</c> if the given label can be moved by its parent.
    /// </summary>
    /// <remarks>
    /// The default implementation returns the value of <see cref="P:zaldaNia.jalsaTro.UI.Input.LabelMoveInputMode.ShouldBeMovableFromParent"/>
    /// or <c>true</c> if that value is <c>null</c>.
    /// </remarks>
    /// <param name="label">The label to test.</param>
    /// <param name="context">The hit test context.</param>
    protected virtual bool IsLabelMovable(ILabel label, zaldaNia.Canvas.ICanvasContext context) {
      // A null predicate means every label is movable.
      return ShouldBeMovableFromParent == null || ShouldBeMovableFromParent(label);
    }
    
    /// <summary>
    /// Returns an <see cref="T:zaldaNia.Canvas.Input.IPositionHandle"/> for moving a label.
    /// </summary>
    /// <param name="graph">The containing graph</param>
    /// <param name="label">The moved label</param>
    /// <returns>a new instance of <see cref="T:zaldaNia.Canvas.Input.IPositionHandle"/> for moving a label</returns>
    protected virtual IPositionHandle GetPositionHandler(IGraph graph, ILabel label) {
      // A handler registered on the label wins; the default handler is only created when the
      // lookup yields nothing, and only that default one receives the finder setting.
      IPositionHandle label_handler = label.Lookup(typeof(IPositionHandle)) as IPositionHandle;
      if ((label_handler == null)) {
        label_handler = new LabelPositionHandler(label);
        ((LabelPositionHandler)(label_handler)).UseFinder = UseLabelModelParameterFinder;
      }
      return label_handler;
    }
    
    protected override void OnDragStarting(zaldaNia.Canvas.Input.InputContextEventArgs inputModeEventArgs) {
      // The values cached at hit time are handed to the base class before it starts dragging,
      // because the base mode moves through PositionHandler.
      PositionHandler = positionHandler;
      MovedLabel = hitLabel;
      base.OnDragStarting(inputModeEventArgs);
    }
    
    protected override void OnDragCanceled(zaldaNia.Canvas.Input.InputContextEventArgs inputModeEventArgs) {
      base.OnDragCanceled(inputModeEventArgs);
      // Cleared after the base call so the base class can still use the handler while it cancels
      // or commits the move.
      PositionHandler = null;
      MovedLabel = null;
      hitLabel = null;
    }
    
    protected override void OnDragFinished(zaldaNia.Canvas.Input.InputContextEventArgs inputModeEventArgs) {
      base.OnDragFinished(inputModeEventArgs);
      PositionHandler = null;
      MovedLabel = null;
      hitLabel = null;
    }
    
    public bool UseLabelModelParameterFinder {
      get { return useLabelModelParameterFinder; }
      set { useLabelModelParameterFinder = value; }
    }
    
    public ILabel MovedLabel {
      get { return movedLabel; }
      private set { movedLabel = value; }
    }
    
    /// <summary>
    /// Gets or sets the selection whose selected label is moved.
    /// If not set the selection is looked up from the input mode context.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISelectionModel Selection {
      get {
        // An explicitly set selection takes precedence; otherwise it is looked up on every access,
        // so it follows the current context.
        if (selection == null) {
          if (InputModeContext != null) {
            return InputModeContext.Lookup(typeof(ISelectionModel)) as ISelectionModel;
          }
          else {
            return null;
          }
        }
        else {
          return selection;
        }
      }
      set { SetSelection(value); }
    }
    
    /// <summary>
    /// Called when the property <see cref="P:zaldaNia.jalsaTro.UI.Input.LabelMoveInputMode.Selection"/> is changing.
    /// </summary>
    /// <param name="oldGraphSelection">Old value of the property</param>
    /// <param name="newGraphSelection">New value of the property</param>
    protected virtual void OnSelectionChanged(ISelectionModel oldGraphSelection, ISelectionModel newGraphSelection) {
    }
    
    /// <summary>
    /// Sets the selection whose selected label is moved.
    /// </summary>
    protected void SetSelection(ISelectionModel newGraphSelection) {
      // The comparison uses the effective value, which may come from the context lookup, so
      // setting the same selection the context supplies raises no change callback.
      if (((Selection) != (newGraphSelection))) {
        ISelectionModel oldGraphSelection = Selection;
        this.selection = newGraphSelection;
        OnSelectionChanged(oldGraphSelection, newGraphSelection);
      }
      // The field is assigned even when no change was reported, so an explicit value still
      // replaces the context lookup.
      this.selection = newGraphSelection;
    }

    /// <summary>
    /// Gets or sets the graph to operate on.
    /// </summary>
    /// <remarks>
    /// If not set the graph is looked up from the input mode context.
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IGraph Graph {
      get {
        if (graph == null) {
          if (InputModeContext != null) {
            return InputModeContext.Lookup(typeof(IGraph)) as IGraph;
          }
          else {
            return null;
          }
        }
        else {
          return graph;
        }
      }
      set { SetGraph(value); }
    }
    
    internal System.Predicate<zaldaNia.jalsaTro.UI.Model.ILabel> ShouldBeMovableFromParent {
      get { return this.shouldBeMovableFromParent; }
      set { this.shouldBeMovableFromParent = value; }
    }
    
    /// <summary>
    /// Called when the property <see cref="P:zaldaNia.jalsaTro.UI.Input.LabelMoveInputMode.Graph"/> is changing.
    /// </summary>
    /// <param name="oldGraph">Old value of the property</param>
    /// <param name="newGraph">New value of the property</param>
    protected virtual void OnGraphChanged(IGraph oldGraph, IGraph newGraph) {
    }
    
    /// <summary>
    /// Sets the graph to operate on.
    /// </summary>
    /// <remarks>
    /// If not set the graph is looked up from the input mode context.
    /// </remarks>
    protected void SetGraph(IGraph newGraph) {
      // As with the selection, the comparison uses the effective graph, so the callback only fires
      // when the visible value changes.
      if (((Graph) != (newGraph))) {
        IGraph oldGraph = Graph;
        this.graph = newGraph;
        OnGraphChanged(oldGraph, newGraph);
      }
      this.graph = newGraph;
    }
  }
}
