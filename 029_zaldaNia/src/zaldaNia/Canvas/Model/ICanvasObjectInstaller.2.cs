using System.Reflection;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Interface for visualizing a canvas item such as a node.
  /// </summary>
  /// <typeparam name="T">The type of item for which this class is able to encapsulate.</typeparam>
  public interface ICanvasObjectInstaller<T> {
    /// <summary>
    /// Install the desired items to be visible respectively to work with the current canvas context.
    /// </summary>
    /// <param name="context">The current context which is provided for encapsulation.</param>
    /// <param name="item">The item to which this renderer is responsible.</param>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    void Install(ICanvasInstallContext context, T item);
  }
}
