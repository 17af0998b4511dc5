// Stand-in for WPF's callback of a changed dependency property (WindowsBase; test-only WPF under Mono, see the project).
namespace System.Windows
{
  public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
}
