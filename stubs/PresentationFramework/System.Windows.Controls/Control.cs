// Stand-in for WPF's control (Mono has no WPF), for the tests' output only: a framework element that draws nothing, in its font.
namespace System.Windows.Controls
{
  public class Control : FrameworkElement
  {
    public Media.FontFamily FontFamily { get; set; }

    public double FontSize { get; set; }
  }
}
