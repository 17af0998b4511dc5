// Stand-in for WPF's button (Mono has no WPF), for the tests' output only: whether it is a window's default or cancel
// button is kept.
namespace System.Windows.Controls
{
  public class Button : Primitives.ButtonBase
  {
    public bool IsDefault { get; set; }

    public bool IsCancel { get; set; }
  }
}
