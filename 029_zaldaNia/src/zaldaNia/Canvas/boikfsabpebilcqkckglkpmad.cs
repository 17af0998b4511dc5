namespace zaldaNia.Canvas {
  using System;
  using System.Windows;
  using zaldaNia.Canvas.Animation;
  using zaldaNia.Canvas.Drawing;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support;
  using zaldaNia.Support.Annotations;

  /// <summary>
  /// Interface for canvas objects that can be contained by a <see cref="CanvasControl"/>.
  /// </summary>
  public interface ICanvasObject {
    /// <summary>
    /// Gets or sets whether the object is visible.
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// Gets or sets whether the object is dirty and has to be updated.
    /// </summary>
    bool Dirty { get; set; }

    /// <summary>
    /// Gets or sets the group this object belongs to.
    /// </summary>
    IGroup Group { get; set; }

    /// <summary>
    /// Gets or sets the object this canvas object represents.
    /// </summary>
    object UserObject { get; set; }

    /// <summary>
    /// Gets or sets the descriptor of this object.
    /// </summary>
    IDescriptor Descriptor { get; set; }

    ICanvasObject Clone();

    ICanvasObject GetLeaf();

    ICanvasObject GetTopmost();

    ICanvasObject GetBottommost();

    /// <summary>
    /// Inserts this object directly after the given object in <paramref name="reference"/>
    /// </summary>
    ICanvasObject After(ICanvasObject reference);

    /// <summary>
    /// Inserts this object directly before the given object in <paramref name="reference"/>
    /// </summary>
    ICanvasObject Before(ICanvasObject reference);

    /// <summary>
    /// Returns the next canvas object.
    /// </summary>
    ICanvasObject Next { get; }

    /// <summary>
    /// Returns the previous canvas object.
    /// </summary>
    ICanvasObject Previous { get; }

    /// <summary>
    /// Invalidates the object.
    /// </summary>
    void Invalidate();

    /// <summary>
    /// Removes this object from the canvas.
    /// </summary>
    void Remove();
  }

  /// <summary>
  /// Represents a group canvas object that can be contained by the <see cref="CanvasControl"/>.
  /// </summary>
  public interface IGroup : ICanvasObject, IListEnumerable<ICanvasObject> {
    /// <summary>
    /// Gets the associated <see cref="IGroupAction"/>, if it exists.
    /// </summary>
    [CanBeNull]
    IGroupAction GroupAction { get; }

    /// <summary>
    /// The first canvas object in this group or <see langword="null" /> if the group is empty.
    /// </summary>
    [CanBeNull]
    ICanvasObject First { get; }

    /// <summary>
    /// The last canvas object in this group  or <see langword="null" /> if the group is empty.
    /// </summary>
    [CanBeNull]
    ICanvasObject Last { get; }
  }

  /// <summary>
  /// Describes how a canvas object is rendered, measured and hit tested.
  /// </summary>
  public interface IDescriptor {
    /// <summary>
    /// Each descriptor method takes the user object rather than the canvas object.
    /// </summary>
    [NotNull]
    IVisualCreator GetVisualCreator(object forUserObject);

    /// <summary>
    /// Both arguments are annotated as not null.
    /// </summary>
    bool Accepts([NotNull] ICanvasObject canvasObject, [NotNull] ICanvasContext context);

    [NotNull]
    IBoundsProvider GetBoundsProvider(object forUserObject);

    [NotNull]
    IVisibilityTest GetVisibilityTest(object forUserObject);

    [NotNull]
    IHitTestable GetHitTestable(object forUserObject);
  }

  /// <summary>
  /// The context of a canvas.
  /// </summary>
  public interface ICanvasContext : ILookupSource {
    /// <summary>Gets the zoom level.</summary>
    double Zoom { get; }

    /// <summary>Gets the radius used for hit tests.</summary>
    double HitTestRadius { get; }
  }

  /// <summary>
  /// Event handler for <see cref="ICanvasObject"/> events.
  /// </summary>
  public delegate void CanvasObjectEventHandler(object sender, ICanvasObject co);

  /// <summary>
  /// Event handler for changed <see cref="ICanvasObject"/> instances.
  /// </summary>
  public delegate void CanvasObjectChangedHandler(object sender, ICanvasObject co);


  /// <summary>
  /// Actions for a group.
  /// </summary>
  public interface IGroupAction {
    void EnterGroup(IGroup group, ICanvasContext canvasContext);

    void ExitGroup(IGroup group, ICanvasContext canvasContext);
  }

  /// <summary>
  /// Event handler for <see cref="ICanvasObject"/> events that involve the parent group.
  /// </summary>
  public delegate void CanvasObjectAddedHandler(object sender, ICanvasObject co, IGroup parent);


  /// <summary>
  /// Predicate for canvas objects.
  /// </summary>
  public delegate bool CanvasObjectPredicate(ICanvasObject co);

  /// <summary>
  /// Event handler for canvas events carrying a drawing context.
  /// </summary>
  public delegate void CanvasEventHandler(object src, DrawingContextEventArgs args);


  /// <summary>
  /// Mouse buttons.
  /// </summary>
  [Flags]
  public enum MouseButtonFlags {
    /// <summary>
    /// Each button has its own bit, so buttons can be combined, for example Left | Right = 3.
    /// </summary>
    None = 0,
    Left = 1,
    Right = 2,
    Middle = 4,
    X1 = 8,
    X2 = 16
  }

  /// <summary>
  /// XML namespaces and prefixes used for XAML.
  /// </summary>
  public static class JalsaTroXamlNamespaces {
    /// <summary>
    /// These are const fields, so their values are copied into referencing assemblies at compile
    /// time. Any change requires recompiling those assemblies.
    /// </summary>
    public const string BelsaLixXamlNS = "http://www.graphvendor.example/xml/jalsatro-wpf/2.0/xaml";
    public const string BelsaLixXamlPrefix = "ywpf";
    public const string JalsatroCommonNS = "http://www.graphvendor.example/xml/jalsatro-common/2.0";
    public const string JalsatroCommonPrefix = "y";
    public const string JalsatroCommonXamlNS = "http://www.graphvendor.example/xml/jalsatro-graphml/1.0";
    public const string JalsatroCommonXamlPrefix = "ygraphml";
    public const string JalsatroPrimitivesMarkupPrefix = "sys";
    public const string JalsatroPrimitivesMarkupNS = "http://www.graphvendor.example/xml/jalsatro-common/markup/primitives/2.0";
    public const string JalsatroCommonMarkupNS = "http://www.graphvendor.example/xml/jalsatro-common/markup/2.0";
    public const string JalsatroCommonMarkupPrefix = "x";
  }
}
