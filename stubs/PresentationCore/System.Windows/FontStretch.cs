// Stand-in for WPF's font stretch (PresentationCore; test-only WPF under Mono), by its OpenType stretch (5 is normal).
namespace System.Windows
{
  public struct FontStretch
  {
    internal FontStretch(int stretch)
    {
      Stretch = stretch;
    }

    internal int Stretch { get; }
  }
}
