// Stand-in for WPF's transform (PresentationCore; test-only WPF under Mono): an affine transform, as its matrix.
namespace System.Windows.Media
{
  public abstract class Transform : GeneralTransform
  {
    public static Transform Identity { get; } = new MatrixTransform();

    public abstract Matrix Value { get; }
  }
}
