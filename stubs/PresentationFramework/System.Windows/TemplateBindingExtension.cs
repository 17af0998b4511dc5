// Stand-in for WPF's binding of a template's part to the templated control's property (PresentationFramework; test-only
// WPF under Mono): the property it binds to, set on the parts of 029's canvas's template (no template is applied here).
namespace System.Windows
{
  public class TemplateBindingExtension
  {
    public TemplateBindingExtension(DependencyProperty property)
    {
      Property = property;
    }

    public DependencyProperty Property { get; set; }
  }
}
