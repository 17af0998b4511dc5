using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Default implementation of the <see cref="INodeReparentHandler"/> interface that handles reparent gestures for
  /// <see cref="INode"/>s.
  /// </summary>
  public class ReparentInputMode : INodeReparentHandler
  {
    /// <summary>
    /// Gets or sets the <see cref="IEventFilter"/> which is used to recognize the reparent gesture.
    /// </summary>
    public IEventFilter ReparentRecognizer
    {
      get { return reparentRecognizer; }

      set
      {
        // The recognizer is always non-null, which lets IsReparentGesture call Filter on it
        // without a check.
        if (value == null)
          throw new System.ArgumentNullException("value", "value cannot be null!");
        reparentRecognizer = value;
      }
    }

    /// <summary>
    /// Determines whether the context of the mouse event specifies a node reparenting gesture.
    /// </summary>
    /// <param name="context">The context in which the gesture occurred.</param>
    /// <param name="node">The node that is about to be reparented.</param>
    /// <returns>true if the gesture is recognized as ReparentGesture, false otherwise.</returns>
    public virtual bool IsReparentGesture(IInputModeContext context, INode node)
    {
      zaldaNia.Canvas.CanvasControl canvasControl = context.CanvasControl;
      // Both the canvas control and its last mouse event are checked first, so a context without a
      // control, or a gesture with no recorded mouse event yet, yields false rather than reaching
      // the recognizer.
      return canvasControl != null && canvasControl.LastMouse2DEvent != null && reparentRecognizer.Filter(canvasControl, canvasControl.LastMouse2DEvent);
    }

    /// <summary>
    /// Determines if the given node can be reparented.
    /// </summary>
    /// <param name="context">The context in which the operation should take place.</param>
    /// <param name="node">The candidate.</param>
    /// <returns>true if the node can be reparented, false otherwise.</returns>
    public virtual bool CanReparent(IInputModeContext context, INode node)
    {
      // Every node is accepted here; override to exclude nodes from reparenting.
      return true;
    }

    /// <summary>
    /// Determines whether the specified node can be reparented under the given new parent.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="node">The node to reparent.</param>
    /// <param name="newParent">The new parent.</param>
    /// <returns>
    ///   <c>true</c> if the specified node can be made a child of the new parent; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsValidParent(IInputModeContext context, INode node, INode newParent)
    {
      // Any target is accepted here, including one that might not suit the node; override to
      // restrict parents.
      return true;
    }

    /// <summary>
    /// Reparents the given node to the given new parent.
    /// </summary>
    /// <param name="context">The context in which the operation should take place.</param>
    /// <param name="node">The node to reparent.</param>
    /// <param name="newParent">The node that becomes the parent of the given node.</param>
    public virtual void Reparent(IInputModeContext context, INode node, INode newParent)
    {
      // The grouped view of the graph is fetched from the context so that the parent change goes
      // through its undo-aware setter.
      IGroupingSupport instance = GroupNodeExtensions.GetGroupedGraph(context);
      // Routing the change through this call lets the reparent step be undone along with the
      // gesture.
      GroupNodeExtensions.SetParentWithUndo(instance, context, node, newParent);
    }

    /// <summary>
    /// Defaults to the shift key, so only a shift-held move counts as a reparent gesture until a
    /// different filter is assigned.
    /// </summary>
    private IEventFilter reparentRecognizer = zaldaNia.Canvas.Input.InputGestures.ShiftPressed;
  }
}
