// Stand-in for WPF's column of a grid (Mono has no WPF), for the tests' output only: its width.
namespace System.Windows.Controls
{
  public class ColumnDefinition
  {
    public static readonly DependencyProperty WidthProperty =
      DependencyProperty.Register("Width", typeof(GridLength), typeof(ColumnDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

    public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
  }
}
