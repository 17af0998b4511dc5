// Stand-in for WPF's transform of points between elements (Mono has no WPF), for the tests' output only.
namespace System.Windows.Media
{
  public abstract class GeneralTransform
  {
  }
}
