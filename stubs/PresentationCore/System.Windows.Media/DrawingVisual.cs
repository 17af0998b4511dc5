// Stand-in for WPF's visual that holds a drawing (PresentationCore; test-only WPF under Mono): what is drawn into it is
// not kept, for nothing is shown here.
namespace System.Windows.Media
{
  public class DrawingVisual : ContainerVisual
  {
    public DrawingContext RenderOpen() => new NoDrawing();

    /// <summary>A context that keeps nothing drawn into it.</summary>
    private sealed class NoDrawing : DrawingContext
    {
      public override void DrawImage(ImageSource imageSource, Rect rectangle)
      {
      }
    }
  }
}
