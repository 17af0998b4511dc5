// Stand-in for WPF's source of a binding relative to the bound element (PresentationFramework; test-only WPF under
// Mono): the control that a template's part belongs to, which 029's canvas binds its scroll bars to.
namespace System.Windows.Data
{
  public class RelativeSource
  {
    public static RelativeSource TemplatedParent { get; } = new RelativeSource();
  }
}
