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

    /// <summary>The stretch's name (Normal for 5).</summary>
    public override string ToString() => FontStretchConverter.Names[Stretch - 1];
  }
}
