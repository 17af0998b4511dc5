// Stand-in for WPF's binding (Mono has no WPF), for the tests' output only: a binding to the element's data context (no
// path), the only kind the views made under Mono take; or one of a path, with its direction, source and converter, as
// 029's canvas binds its template's parts (no binding engine runs here).
namespace System.Windows.Data
{
  public class Binding : BindingBase
  {
    public Binding()
    {
    }

    public Binding(string path)
    {
      myPath = path;
    }

    private readonly string myPath;

    public BindingMode Mode { get; set; } = BindingMode.Default;

    public RelativeSource RelativeSource { get; set; }

    public IValueConverter Converter { get; set; }
  }
}
