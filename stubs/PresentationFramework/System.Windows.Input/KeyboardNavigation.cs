// Stand-in for WPF's moving of the focus by the keyboard (PresentationFramework; test-only WPF under Mono): the attached
// property of the arrow keys' moving of it, which 029's canvas's content host turns off (no key comes here).
namespace System.Windows.Input
{
  public static class KeyboardNavigation
  {
    public static readonly DependencyProperty DirectionalNavigationProperty = DependencyProperty.RegisterAttached("DirectionalNavigation",
      typeof(KeyboardNavigationMode), typeof(KeyboardNavigation), new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));
  }
}
