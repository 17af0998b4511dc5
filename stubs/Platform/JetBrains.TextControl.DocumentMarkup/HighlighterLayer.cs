// Stand-in for the platform's layers of highlighters, the higher drawn over the lower: a layer is its number.
namespace JetBrains.TextControl.DocumentMarkup
{
  public readonly struct HighlighterLayer
  {
    public const int SYNTAX = 500;

    public const int SOLUTION = 1000;

    public const int ERROR = 3000;

    private readonly int myValue;

    private HighlighterLayer(int value) => myValue = value;

    public static explicit operator HighlighterLayer(int value) => new HighlighterLayer(value);

    public static implicit operator int(HighlighterLayer layer) => layer.myValue;
  }
}
