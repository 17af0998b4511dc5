// Stand-in for WPF's handler of an element's new size (PresentationFramework; test-only WPF under Mono).
namespace System.Windows
{
  public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
}
