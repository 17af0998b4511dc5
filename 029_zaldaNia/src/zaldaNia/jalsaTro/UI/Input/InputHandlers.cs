using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides the possible parameters of a port.
  /// </summary>
  public interface IPortParameterProvider
  {
    /// <summary>
    /// Gets the parameters for the given port.
    /// </summary>
    [NotNull]
    IEnumerable<PortParameter> GetParameters([NotNull] IPort port, [NotNull] IGraphModel model);
  }

  /// <summary>
  /// Handles the resizing of a node during a drag.
  /// </summary>
  public interface INodeResizeCallback
  {
    /// <summary>
    /// Handles a drag step.
    /// </summary>
    void HandleDrag([NotNull] IDragContext context, [NotNull] DragMoveArgs args, RectD suggestedLayout, [NotNull] INode node);
  }

  /// <summary>
  /// Provides the port candidates of an item.
  /// </summary>
  public interface IPortCandidateProvider
  {
    /// <summary>
    /// Gets the candidates for the source port.
    /// </summary>
    [NotNull]
    IEnumerable<PortCandidate> GetSourceCandidates([NotNull] InputModeContext context);

    /// <summary>
    /// Gets the candidates for the target port.
    /// </summary>
    [NotNull]
    IEnumerable<PortCandidate> GetTargetCandidates([NotNull] InputModeContext context);
  }

  /// <summary>
  /// Finds, adds and edits labels.
  /// </summary>
  public interface ILabelEditor
  {
    /// <summary>
    /// Tries to get the label to edit.
    /// </summary>
    bool TryGetLabel([NotNull] InputModeContext inputModeContext, out ILabel label);

    /// <summary>
    /// Adds a new label.
    /// </summary>
    bool AddLabel([NotNull] InputModeContext inputModeContext, out ILabel label);

    /// <summary>
    /// Starts editing the given label.
    /// </summary>
    void StartLabelEditing([NotNull] InputModeContext context, [NotNull] TextEditorInputMode mode, [NotNull] ILabel label);
  }

  /// <summary>
  /// Handles the reshaping of a node during a drag.
  /// </summary>
  public interface INodeReshapeHandler
  {
    /// <summary>
    /// Handles a drag step.
    /// </summary>
    void HandleDrag([NotNull] IDragContext context, [NotNull] DragMoveArgs args, [NotNull] INode node, [NotNull] ReshapeContext reshapeRectangleContext);
  }

  /// <summary>
  /// Decides whether and how nodes are moved to another parent.
  /// </summary>
  public interface INodeReparentPolicy
  {
    /// <summary>
    /// Determines whether the current gesture is a reparent gesture.
    /// </summary>
    bool IsReparentGesture([NotNull] InputModeContext context, [NotNull] INode node);

    /// <summary>
    /// Determines whether the given node may be moved to another parent.
    /// </summary>
    bool CanReparent([NotNull] InputModeContext context, [NotNull] INode node);

    /// <summary>
    /// Determines whether the given parent is valid for the given node.
    /// </summary>
    bool IsValidParent([NotNull] InputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);

    /// <summary>
    /// Moves the given node to the given parent.
    /// </summary>
    void Reparent([NotNull] InputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);
  }

  /// <summary>
  /// Handles the moving of a bend during a drag.
  /// </summary>
  public interface IBendDragHandler
  {
    /// <summary>
    /// Handles a drag step.
    /// </summary>
    void HandleDrag([NotNull] IDragContext context, [NotNull] DragMoveArgs args, PointD suggestedLocation, [NotNull] IBend bend);
  }

  /// <summary>
  /// Handles the moving of a port during a drag.
  /// </summary>
  public interface IPortDragHandler
  {
    /// <summary>
    /// Handles a drag step.
    /// </summary>
    void HandleDrag([NotNull] IDragContext context, [NotNull] DragMoveArgs args, PointD suggestedLocation, [NotNull] IPort port);
  }

  /// <summary>
  /// Provides the handles at the ends of an edge.
  /// </summary>
  public interface IEdgeHandleProvider
  {
    /// <summary>
    /// Gets the handle at the source or target of the given edge.
    /// </summary>
    [CanBeNull]
    EdgeHandle GetEdgeHandle([NotNull] InputModeContext context, [NotNull] IEdge edge, bool sourceHandle);
  }

  /// <summary>
  /// Determines where a dropped item is inserted into an edge.
  /// </summary>
  public interface IEdgeDropIndexProvider
  {
    /// <summary>
    /// Gets the index at which the drop at the given location is inserted.
    /// </summary>
    int GetDropIndex(InputModeContext context, IGraph graph, IEdge edge, PointD location);
  }

  /// <summary>
  /// Decides whether and how stripes are moved to another parent.
  /// </summary>
  public interface IStripeReparentHandler
  {
    /// <summary>
    /// Determines whether the given stripe may be moved to another parent.
    /// </summary>
    bool CanReparent([NotNull] InputModeContext context, [NotNull] IStripe stripe);

    /// <summary>
    /// Determines whether the given parent is valid for the given stripe.
    /// </summary>
    bool IsValidParent([NotNull] InputModeContext context, [NotNull] IStripe stripe, [NotNull] IStripe newParent, int index, StripeDropAction gesture);

    /// <summary>
    /// Moves the given stripe to the given parent.
    /// </summary>
    void Reparent([NotNull] InputModeContext context, [NotNull] IStripe movedStripe, [NotNull] IStripe newParent, int index, StripeDropAction gesture);
  }

  /// <summary>
  /// Finds bends.
  /// </summary>
  public interface IBendFinder
  {
    /// <summary>
    /// Gets the bend at the given location.
    /// </summary>
    [CanBeNull]
    IBend GetBendAt(PointD location, [NotNull] HitTestContext ctx);

    /// <summary>
    /// Gets the bends in the given rectangle.
    /// </summary>
    [NotNull]
    IEnumerable<IBend> GetBendsInRect(RectD box, [NotNull] HitTestContext ctx);
  }

  /// <summary>
  /// Handles the moving of an item.
  /// </summary>
  public interface IItemMoveHandler
  {
    /// <summary>
    /// Handles the move of the given item.
    /// </summary>
    void HandleItemMove([NotNull] IDragContext context, [NotNull] ItemDragArgs args, [NotNull] IModelItem item);
  }

  /// <summary>
  /// Snaps an edge while it is dragged.
  /// </summary>
  public interface ISnappingEdgeHandler
  {
    /// <summary>
    /// Prepares the snapping of the given edge.
    /// </summary>
    void InitializeSnapping([NotNull] IDragContext context, [NotNull] MovementInfo[] movementInfos, [NotNull] IEdge edge);

    /// <summary>
    /// Handles a drag step.
    /// </summary>
    void HandleDrag([NotNull] IDragContext context, [NotNull] DragMoveArgs args, [NotNull] MovementInfo[] movementInfos, [NotNull] IEdge edge);

    /// <summary>
    /// Ends the snapping of the given edge.
    /// </summary>
    void FinishSnapping([NotNull] IDragContext context, [NotNull] IEdge edge);
  }
}
