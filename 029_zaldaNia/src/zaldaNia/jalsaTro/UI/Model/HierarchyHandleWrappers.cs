using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
  // The hierarchy manager's wrappers of a node's move handle, resize gesture and resize handles, which the manager's
  // lookup creates: each hands the gesture on unchanged and, once it has finished or been canceled, adjusts the
  // bounds of the node's parent group to its children, as the manager does when a node's parent changes.

  /// <summary>Wraps a node's move handle; the parent group's bounds follow the node when the move ends.</summary>
  internal sealed class ParentBoundsMoveHandle : DelegatingPositionDragHandler
  {
    private readonly HierarchyManager manager;
    private readonly INode node;

    internal ParentBoundsMoveHandle(HierarchyManager manager, INode node, IPositionHandle wrapped) : base(wrapped)
    {
      this.manager = manager;
      this.node = node;
    }

    protected override PointD ConstrainNewLocation(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      return newLocation;
    }

    protected override void OnFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }

    protected override void OnCanceled(IInputModeContext inputModeContext, PointD originalLocation)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }
  }

  /// <summary>Wraps a node's resize gesture; the parent group's bounds follow the node when the resize ends.</summary>
  internal sealed class ParentBoundsResizeGesture : DelegatingRectangleDragHandler
  {
    private readonly HierarchyManager manager;
    private readonly INode node;

    internal ParentBoundsResizeGesture(HierarchyManager manager, INode node, IResizeGesture wrapped) : base(wrapped)
    {
      this.manager = manager;
      this.node = node;
    }

    protected override RectD ConstrainNewBounds(IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds)
    {
      return newBounds;
    }

    protected override void OnFinished(IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }

    protected override void OnCanceled(IInputModeContext inputModeContext, RectD originalBounds)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }
  }

  /// <summary>Wraps one of a node's resize handles; the parent group's bounds follow the node when the drag ends.</summary>
  internal sealed class ParentBoundsHandle : DelegatingHandle
  {
    private readonly HierarchyManager manager;
    private readonly INode node;

    internal ParentBoundsHandle(HierarchyManager manager, INode node, IHandle wrapped) : base(wrapped)
    {
      this.manager = manager;
      this.node = node;
    }

    protected override PointD ConstrainNewLocation(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      return newLocation;
    }

    protected override void OnFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }

    protected override void OnCanceled(IInputModeContext inputModeContext, PointD originalLocation)
    {
      manager.AdjustGroupBounds(manager.GetParent(node));
    }
  }
}
