// Stand-in for WPF's unit of a grid's length (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public enum GridUnitType
  {
    Auto,
    Pixel,
    Star
  }
}
