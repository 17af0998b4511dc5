/*
 * Declares the canvas scene-graph contracts: objects ordered inside groups, a descriptor that
 * supplies each object's visual creator, bounds, visibility and hit test from its user object, and
 * the delegates and flag enums used around them.
 */
namespace zaldaNia.Canvas {
  public delegate void CanvasObjectEventHandler(object sender, ICanvasObject co);

  /// <summary>
  /// Parent-change notifications carry the old parent and old predecessor, so a handler can tell
  /// where the object sat before it moved.
  /// </summary>
  public delegate void CanvasObjectParentChangedHandler(object sender, ICanvasObject co, ICanvasObjectGroup oldParent, ICanvasObject oldPredecessor);

  public delegate void CanvasObjectStateHandler(object sender, ICanvasObject co);

  public delegate void CanvasObjectActionHandler(object sender, ICanvasObject canvasObject);

  public delegate void CanvasEventHandler(object src, CanvasEventArgs args);

  public delegate void CanvasObjectGroupHandler(object sender, ICanvasObject co, ICanvasObjectGroup parent);

  public delegate bool CanvasObjectFilter(ICanvasObject co);

  /// <summary>
  /// Each button is a distinct power of two, so several pressed buttons combine into one value.
  /// </summary>
  [System.Flags]
  public enum MouseButtonFlags {
    None = 0,
    Left = 1,
    Right = 2,
    Middle = 4,
    X1 = 8,
    X2 = 16,
  }

  /// <summary>
  /// Lines (3) equals HorizontalLines plus VerticalLines, and All (7) adds GridPoints, so test
  /// single parts with bitwise and.
  /// </summary>
  [System.Flags]
  public enum GridStyle {
    None = 0,
    HorizontalLines = 1,
    VerticalLines = 2,
    Lines = 3,
    GridPoints = 4,
    All = 7,
  }

  /// <summary>
  /// An element in the scene graph of the canvas.
  /// </summary>
  public interface ICanvasObject {
    bool Visible { get; set; }
    bool Dirty { get; set; }
    ICanvasObjectGroup Group { get; set; }
    object UserObject { get; set; }
    ICanvasObjectDescriptor Descriptor { get; set; }
    ICanvasObject MoveToFront();
    ICanvasObject MoveToBack();
    ICanvasObject Raise();
    ICanvasObject Lower();
    ICanvasObject After(ICanvasObject reference);
    ICanvasObject Before(ICanvasObject reference);
    ICanvasObject Next { get; }
    ICanvasObject Previous { get; }
    void Invalidate();
    void Remove();
  }

  /// <summary>
  /// Adds zoom and hit-test radius to the base context.
  /// </summary>
  public interface ICanvasContext : zaldaNia.Support.sgeaapa {
    double Zoom { get; }
    double HitTestRadius { get; }
  }

  /// <summary>
  /// Enter and Leave both receive the group and the context they act in.
  /// </summary>
  public interface IGroupAction {
    void Enter(ICanvasObjectGroup group, ICanvasContext canvasContext);
    void Leave(ICanvasObjectGroup group, ICanvasContext canvasContext);
  }

  /// <summary>
  /// Each getter takes the user object, so one descriptor can serve many canvas objects; IsDirty
  /// instead receives the canvas object itself with the context.
  /// </summary>
  public interface ICanvasObjectDescriptor {
    [zaldaNia.Support.Annotations.NotNull]
    Drawing.IVisualCreator GetVisualCreator(object forUserObject);
    bool IsDirty([zaldaNia.Support.Annotations.NotNull] ICanvasObject canvasObject, [zaldaNia.Support.Annotations.NotNull] ICanvasContext context);
    [zaldaNia.Support.Annotations.NotNull]
    Drawing.IBoundsProvider GetBoundsProvider(object forUserObject);
    [zaldaNia.Support.Annotations.NotNull]
    Drawing.IVisibilityTest GetVisibilityTest(object forUserObject);
    [zaldaNia.Support.Annotations.NotNull]
    Drawing.IHitTestable GetHitTestable(object forUserObject);
  }

  /// <summary>
  /// A group is itself a canvas object and enumerates its children; GroupAction, First and Last are
  /// annotated as possibly null.
  /// </summary>
  public interface ICanvasObjectGroup : ICanvasObject, zaldaNia.Canvas.Model.IListEnumerable<ICanvasObject> {
    [zaldaNia.Support.Annotations.CanBeNull]
    IGroupAction GroupAction { get; }
    [zaldaNia.Support.Annotations.CanBeNull]
    ICanvasObject First { get; }
    [zaldaNia.Support.Annotations.CanBeNull]
    ICanvasObject Last { get; }
  }
}
