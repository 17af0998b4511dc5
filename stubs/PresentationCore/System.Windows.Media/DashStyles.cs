// Stand-in for WPF's named dash styles (PresentationCore; test-only WPF under Mono), those 029's pens are compared with.
namespace System.Windows.Media
{
  public static class DashStyles
  {
    public static DashStyle Solid { get; } = new DashStyle();

    public static DashStyle Dot { get; } = new DashStyle();

    public static DashStyle Dash { get; } = new DashStyle();
  }
}
