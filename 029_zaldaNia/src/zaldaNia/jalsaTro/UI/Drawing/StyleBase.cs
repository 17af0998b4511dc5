using System.Reflection;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A style that provides its visual through a visual tree of its own.
  /// </summary>
  /// <typeparam name="TModelItem">The type of the styled item.</typeparam>
  public interface IVisualStyle<TModelItem> : IStyle<TModelItem> where TModelItem : class, IModelItem
  {
    /// <summary>
    /// Gets the tag that is associated with this style.
    /// </summary>
    [CanBeNull]
    object StyleTag { get; }

    /// <summary>
    /// Gets the provider for the user tag of the styled item.
    /// </summary>
    [NotNull]
    IUserTagProvider UserTagProvider { get; }

    /// <summary>
    /// Gets the lookup that provides additional context.
    /// </summary>
    [NotNull]
    ITypeLookup ContextLookup { get; }
  }

  /// <summary>
  /// Renders items of a certain type using a certain style.
  /// </summary>
  /// <typeparam name="TModelItem">The type of the rendered item.</typeparam>
  /// <typeparam name="TStyle">The type of the style.</typeparam>
  public interface IStyleRenderer<TModelItem, TStyle>
    where TModelItem : IModelItem
    where TStyle : IStyle<TModelItem>
  {
    /// <summary>
    /// Gets the creator of the visual for the given item and style.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    IVisualCreator GetVisualCreator(TModelItem item, TStyle style);

    /// <summary>
    /// Gets the provider of the bounds for the given item and style.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    IBoundsProvider GetBoundsProvider(TModelItem item, TStyle style);

    /// <summary>
    /// Gets the visibility test for the given item and style.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    IVisibilityTest GetVisibilityTest(TModelItem item, TStyle style);

    /// <summary>
    /// Gets the hit test for the given item and style.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    IHitTestable GetHitTestable(TModelItem item, TStyle style);

    /// <summary>
    /// Gets the marquee test for the given item and style.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    IBoxHitTester GetMarqueeTestable(TModelItem item, TStyle style);

    /// <summary>
    /// Gets the lookup context for the given item and style.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    ILookupSource GetContext(TModelItem item, TStyle style);
  }

  /// <summary>
  /// Reads and writes the user tag of a model item.
  /// </summary>
  public interface IUserTagProvider
  {
    /// <summary>
    /// Gets the user tag of the given item.
    /// </summary>
    [CanBeNull]
    object GetUserTag(IModelItem forItem, ILookupSource context);

    /// <summary>
    /// Sets the user tag of the given item.
    /// </summary>
    /// <returns>Whether the tag has been set.</returns>
    bool SetUserTag(IModelItem forItem, object newTag, ILookupSource context);
  }

  /// <summary>
  /// The coordinate space in which something is drawn.
  /// </summary>
  public enum CoordinateSpace
  {
    /// <summary>
    /// View coordinates.
    /// </summary>
    ViewCoordinates,

    /// <summary>
    /// World coordinates.
    /// </summary>
    WorldCoordinates,

    /// <summary>
    /// A mix of view and world coordinates.
    /// </summary>
    Mixed
  }

  /// <summary>
  /// Provides the insets of an item.
  /// </summary>
  /// <typeparam name="T">The type of the item.</typeparam>
  public interface IInsetsProvider<T>
  {
    /// <summary>
    /// Gets the insets of the given item.
    /// </summary>
    InsetsD GetInsets(T item);
  }
}
