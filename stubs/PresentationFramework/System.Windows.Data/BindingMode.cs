// Stand-in for WPF's direction of a binding (PresentationFramework; test-only WPF under Mono).
namespace System.Windows.Data
{
  public enum BindingMode
  {
    TwoWay,
    OneWay,
    OneTime,
    OneWayToSource,
    Default
  }
}
