// Stand-in for WPF's colours of the system (PresentationFramework; test-only WPF under Mono): the key of the controls'
// brush, which 029's canvas's template takes its background from (no resource is looked up here).
namespace System.Windows
{
  public static class SystemColors
  {
    public static ResourceKey ControlBrushKey { get; } = new ComponentResourceKey(typeof(SystemColors), nameof(ControlBrushKey));
  }
}
