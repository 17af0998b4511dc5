using System.Reflection;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// An ICanvasObjectInstaller is responsible for creating the <see cref="CanvasObject"/>s for an item.
  /// </summary>
  public interface ICanvasObjectInstaller<T>
  {
    /// <summary>
    /// Create the necessary CanvasObjects for the given <paramref name="item"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    void Install(ICanvasObjectContext context, T item);
  }

  /// <summary>
  /// The context in which canvas objects are installed.
  /// </summary>
  public interface ICanvasObjectContext : ILookup
  {
    /// <summary>
    /// Gets the canvas.
    /// </summary>
    [NotNull]
    CanvasControl Canvas { get; }

    /// <summary>
    /// Gets the group to which the canvas objects are added.
    /// </summary>
    [NotNull]
    CanvasObjectGroup CanvasObjectGroup { get; }

    /// <summary>
    /// Adds the given canvas object.
    /// </summary>
    void AddCanvasObject(CanvasObject canvasObject);
  }
}
