// Stand-in for the platform's layers of highlighters, the higher drawn over the lower.
namespace JetBrains.TextControl.DocumentMarkup
{
  public static class HighlighterLayer
  {
    public const int SOLUTION = 1000;

    public const int ERROR = 3000;
  }
}
