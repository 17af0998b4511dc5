namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Installs the canvas objects for an item.
  /// </summary>
  public interface ICanvasObjectInstaller<T> {
    /// <summary>
    /// Creates the canvas objects for the item within the given installation context.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    void Install(IInstallationContext context, T item);
  }
}
