// Stand-in for WPF's template of a control (PresentationFramework; test-only WPF under Mono): a template for the type of
// control it is made for (029's canvas makes its default one in code; none is applied here).
namespace System.Windows.Controls
{
  public class ControlTemplate : FrameworkTemplate
  {
    public ControlTemplate(Type targetType)
    {
      TargetType = targetType;
    }

    public Type TargetType { get; set; }
  }
}
