// Stand-in for WPF's font style (PresentationCore): normal, oblique or italic.
namespace System.Windows
{
  public struct FontStyle
  {
    internal FontStyle(int style)
    {
      Style = style;
    }

    internal int Style { get; }

    /// <summary>The style's name: Normal, Oblique or Italic.</summary>
    public override string ToString() => FontStyleConverter.Names[Style];
  }
}
