// Stand-in for WPF's callback that checks a dependency property's value (WindowsBase; test-only WPF under Mono, see the
// project).
namespace System.Windows
{
  public delegate bool ValidateValueCallback(object value);
}
