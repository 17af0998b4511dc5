// Stand-in for WPF's transform by a matrix (PresentationCore; test-only WPF under Mono).
namespace System.Windows.Media
{
  public sealed class MatrixTransform : Transform
  {
    public MatrixTransform() : this(Matrix.Identity)
    {
    }

    public MatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY) :
      this(new Matrix(m11, m12, m21, m22, offsetX, offsetY))
    {
    }

    public MatrixTransform(Matrix matrix)
    {
      Matrix = matrix;
    }

    public Matrix Matrix { get; set; }

    public override Matrix Value => Matrix;

    public MatrixTransform Clone() => new MatrixTransform(Matrix);
  }
}
