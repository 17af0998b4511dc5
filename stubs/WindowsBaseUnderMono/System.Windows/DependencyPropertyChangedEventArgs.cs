// Stand-in for WPF's arguments of a changed dependency property (WindowsBase; test-only WPF under Mono, see the project).
namespace System.Windows
{
  public struct DependencyPropertyChangedEventArgs
  {
    public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
    {
      Property = property;
      OldValue = oldValue;
      NewValue = newValue;
    }

    public DependencyProperty Property { get; }

    public object OldValue { get; }

    public object NewValue { get; }
  }
}
