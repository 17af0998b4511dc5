// Stand-in for WPF's context an element draws in (Mono has no WPF), for the tests' output only: elements are not drawn
// here, so none is handed out.
namespace System.Windows.Media
{
  public abstract class DrawingContext
  {
    public abstract void DrawImage(ImageSource imageSource, Rect rectangle);
  }
}
