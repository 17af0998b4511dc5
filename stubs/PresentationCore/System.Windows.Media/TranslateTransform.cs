// Stand-in for WPF's transform that moves (PresentationCore; test-only WPF under Mono).
namespace System.Windows.Media
{
  public sealed class TranslateTransform : Transform
  {
    public TranslateTransform()
    {
    }

    public TranslateTransform(double offsetX, double offsetY)
    {
      X = offsetX;
      Y = offsetY;
    }

    public double X { get; set; }

    public double Y { get; set; }

    public override Matrix Value => new Matrix(1, 0, 0, 1, X, Y);
  }
}
