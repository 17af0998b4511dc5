// Stand-in for WPF's application (Mono has no WPF), for the tests' output only: a view's loading of its XAML, which
// under Mono reads no markup, so the view's named elements stay unset and its code runs over its bindings' properties.
namespace System.Windows
{
  public class Application
  {
    public static void LoadComponent(object component, Uri resourceLocator)
    {
    }
  }
}
