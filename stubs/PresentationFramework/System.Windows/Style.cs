// Stand-in for WPF's style (PresentationFramework; test-only WPF under Mono): the type of the styles that 066's
// architecture diagram takes from its templates' resources; what a style holds is not read here.
namespace System.Windows
{
  public class Style
  {
  }
}
