// Stand-in for WPF's presenter of a content (Mono has no WPF), for the tests' output only: its content is kept, and
// named by its dependency property.
namespace System.Windows.Controls
{
  public class ContentPresenter : FrameworkElement
  {
    public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter));

    public object Content { get; set; }
  }
}
