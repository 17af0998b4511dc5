// Stand-in for WPF's shape (PresentationFramework; test-only WPF under Mono): an element that fills and strokes its
// outline; nothing is drawn here.
namespace System.Windows.Shapes
{
  public abstract class Shape : FrameworkElement
  {
    public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Media.Brush), typeof(Shape));

    public Media.Brush Fill
    {
      get => (Media.Brush) GetValue(FillProperty);
      set => SetValue(FillProperty, value);
    }
  }
}
