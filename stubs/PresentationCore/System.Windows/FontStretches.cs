// Stand-in for WPF's font stretches (PresentationCore; test-only WPF under Mono), those 029 names.
namespace System.Windows
{
  public static class FontStretches
  {
    public static FontStretch Normal => new FontStretch(5);
  }
}
