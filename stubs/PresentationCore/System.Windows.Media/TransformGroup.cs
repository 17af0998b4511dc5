// Stand-in for WPF's group of transforms (PresentationCore; test-only WPF under Mono): its children applied in order.
namespace System.Windows.Media
{
  public sealed class TransformGroup : Transform
  {
    public TransformCollection Children { get; set; } = new TransformCollection();

    public override Matrix Value
    {
      get
      {
        Matrix value = Matrix.Identity;
        foreach (Transform child in Children)
          value = Matrix.Multiply(value, child.Value);
        return value;
      }
    }
  }
}
