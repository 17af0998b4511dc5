// Stand-in for WPF's handler of a changed dependency property (WindowsBase; test-only WPF under Mono, see the project).
namespace System.Windows
{
  public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
}
