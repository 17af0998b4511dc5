using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// The context in which canvas objects are installed.
  /// </summary>
  public interface IInstallationContext : ILookupProvider {
    /// <summary>
    /// The canvas control into which objects are installed; never null.
    /// </summary>
    [NotNull]
    CanvasControl Canvas { get; }

    /// <summary>
    /// The group that receives the installed objects; never null.
    /// </summary>
    [NotNull]
    ICanvasObjectGroup CanvasObjectGroup { get; }

    /// <summary>
    /// Registers a canvas object created during installation.
    /// </summary>
    void RegisterCanvasObject(ICanvasObject canvasObject);
  }
}
