// Stand-in for WPF's callback that corrects a dependency property's value (WindowsBase; test-only WPF under Mono, see the
// project).
namespace System.Windows
{
  public delegate object CoerceValueCallback(DependencyObject d, object baseValue);
}
