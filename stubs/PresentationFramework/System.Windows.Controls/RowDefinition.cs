// Stand-in for WPF's row of a grid (Mono has no WPF), for the tests' output only: the type of a view's named rows, and
// its height.
namespace System.Windows.Controls
{
  public class RowDefinition
  {
    public static readonly DependencyProperty HeightProperty =
      DependencyProperty.Register("Height", typeof(GridLength), typeof(RowDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

    public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
  }
}
