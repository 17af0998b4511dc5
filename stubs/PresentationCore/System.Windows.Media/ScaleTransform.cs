// Stand-in for WPF's transform that scales (PresentationCore; test-only WPF under Mono): about the origin.
namespace System.Windows.Media
{
  public sealed class ScaleTransform : Transform
  {
    public ScaleTransform(double scaleX, double scaleY)
    {
      ScaleX = scaleX;
      ScaleY = scaleY;
    }

    public double ScaleX { get; set; }

    public double ScaleY { get; set; }

    public override Matrix Value => new Matrix(ScaleX, 0, 0, ScaleY, 0, 0);
  }
}
