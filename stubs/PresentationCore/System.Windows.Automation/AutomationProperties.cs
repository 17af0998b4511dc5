// Stand-in for WPF's properties of UI automation (PresentationCore; test-only WPF under Mono): the id that 029's canvas
// gives its scroll bars in its template.
namespace System.Windows.Automation
{
  public static class AutomationProperties
  {
    public static readonly DependencyProperty AutomationIdProperty =
      DependencyProperty.RegisterAttached("AutomationId", typeof(string), typeof(AutomationProperties), new PropertyMetadata(string.Empty));
  }
}
