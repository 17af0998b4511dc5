// Stand-in for WPF's application (Mono has no WPF), for the tests' output only: a view's loading of its XAML reads the
// view's compiled markup from its assembly (see CompiledMarkupReader): the elements it names are made and put into the
// view, and its named elements are handed to the view's generated code; their properties keep the stand-ins' defaults.
// Markup loaded by its locator alone gives its root, made the same way; markup that its assembly doesn't hold is an
// IOException.
namespace System.Windows
{
  public class Application
  {
    public static void LoadComponent(object component, Uri resourceLocator)
    {
      CompiledMarkupReader.Load(component, resourceLocator);
    }

    public static object LoadComponent(Uri resourceLocator) => CompiledMarkupReader.Load(null, resourceLocator);
  }
}
