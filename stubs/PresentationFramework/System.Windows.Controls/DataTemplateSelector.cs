// Stand-in for WPF's chooser of a data template (PresentationFramework; test-only WPF under Mono): by default, none.
namespace System.Windows.Controls
{
  public class DataTemplateSelector
  {
    public virtual DataTemplate SelectTemplate(object item, DependencyObject container) => null;
  }
}
