using zaldaNia.Canvas.Model;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Puts the visual of each snap result that the snapping context shows into the canvas.
  /// </summary>
  internal sealed class SnapInstaller : ICanvasObjectInstaller<SnapResult>
  {
    public void Install(ICanvasInstallContext context, SnapResult item)
    {
      context.RegisterCanvasObject(context.Canvas.Add(item.GetVisualCreator(), CanvasStyleDescriptor.Instance, context.CanvasObjectGroup));
    }
  }
}
