// Stand-in for WPF's binding (Mono has no WPF), for the tests' output only: a binding to the element's data context (no
// path), the only kind the views made under Mono take.
namespace System.Windows.Data
{
  public class Binding : BindingBase
  {
  }
}
