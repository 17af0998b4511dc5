using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// Interface for the elements of the canvas object tree.
  /// </summary>
  public interface ICanvasObject
  {
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="ICanvasObject"/> is visible.
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// Gets or sets whether this canvas object needs updating.
    /// </summary>
    bool Dirty { get; set; }

    /// <summary>
    /// Gets or sets the group the canvas object belongs to.
    /// </summary>
    ICanvasObjectGroup Group { get; set; }

    /// <summary>
    /// Gets or sets the user object assigned to this canvas object.
    /// </summary>
    object UserObject { get; set; }

    /// <summary>
    /// Gets or sets the descriptor for this canvas object.
    /// </summary>
    ICanvasObjectDescriptor Descriptor { get; set; }

    /// <summary>
    /// Changes the order within the group; the returned object allows chaining calls.
    /// </summary>
    ICanvasObject BringToFront();

    ICanvasObject SendToBack();

    ICanvasObject MoveUp();

    ICanvasObject MoveDown();

    /// <summary>
    /// Places this object right after the reference in the reference's group.
    /// </summary>
    ICanvasObject After(ICanvasObject reference);

    ICanvasObject Before(ICanvasObject reference);

    /// <summary>
    /// The next sibling in the group, or null at the end.
    /// </summary>
    ICanvasObject Next { get; }

    ICanvasObject Previous { get; }

    /// <summary>
    /// Requests a repaint of this canvas object.
    /// </summary>
    void Invalidate();

    /// <summary>
    /// Removes this canvas object from the canvas object tree.
    /// </summary>
    void Remove();
  }

  /// <summary>
  /// Actions that can be performed on a <see cref="ICanvasObjectGroup"/>.
  /// </summary>
  public interface IGroupAction
  {
    /// <summary>
    /// The canvas's renderer calls EnterGroup before it walks the group's children and ExitGroup
    /// after; both get the group and the canvas context so one action can serve several groups.
    /// </summary>
    void EnterGroup(ICanvasObjectGroup group, ICanvasContext canvasContext);

    void ExitGroup(ICanvasObjectGroup group, ICanvasContext canvasContext);
  }

  /// <summary>
  /// A canvas object that contains other canvas objects.
  /// </summary>
  public interface ICanvasObjectGroup : ICanvasObject, zaldaNia.Canvas.Model.IListEnumerable<ICanvasObject>
  {
    /// <summary>
    /// Null means the group has no expand or collapse behavior.
    /// </summary>
    [CanBeNull]
    IGroupAction GroupAction { get; }

    /// <summary>
    /// First and Last are null for an empty group.
    /// </summary>
    [CanBeNull]
    ICanvasObject First { get; }

    [CanBeNull]
    ICanvasObject Last { get; }
  }

  /// <summary>
  /// Descriptor for a  <see cref="ICanvasObject">canvas object's</see> capabilities.
  /// </summary>
  public interface ICanvasObjectDescriptor
  {
    /// <summary>
    /// Returns the <see cref="IVisualCreator"/> instance for the given user object.
    /// </summary>
    /// <returns>The visual creator for the given user object.</returns>
    [NotNull]
    IVisualCreator GetVisualCreator(object forUserObject);

    /// <summary>
    /// Determines whether the given canvas object is drawn in the given context, even when it is
    /// neither visible nor dirty.
    /// </summary>
    /// <param name="canvasObject">The canvas object to check.</param>
    /// <param name="context">The context of the current canvas.</param>
    bool Accepts([NotNull] ICanvasObject canvasObject, [NotNull] ICanvasContext context);

    /// <summary>
    /// Returns the bounds provider for the given user object.
    /// </summary>
    [NotNull]
    IBoundsProvider GetBoundsProvider(object forUserObject);

    /// <summary>
    /// Returns the visibility test for the given user object.
    /// </summary>
    [NotNull]
    IVisibilityTest GetVisibilityTest(object forUserObject);

    /// <summary>
    /// Returns the hit test for the given user object.
    /// </summary>
    [NotNull]
    IHitTestable GetHitTestable(object forUserObject);
  }
}
