// Stand-in for WPF's base of bindings (Mono has no WPF), for the tests' output only.
namespace System.Windows.Data
{
  public abstract class BindingBase
  {
  }
}
