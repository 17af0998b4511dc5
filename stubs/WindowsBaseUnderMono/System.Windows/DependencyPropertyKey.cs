// Stand-in for WPF's key of a read-only dependency property (WindowsBase; test-only WPF under Mono, see the project).
namespace System.Windows
{
  public sealed class DependencyPropertyKey
  {
    internal DependencyPropertyKey(DependencyProperty property)
    {
      DependencyProperty = property;
    }

    public DependencyProperty DependencyProperty { get; }
  }
}
