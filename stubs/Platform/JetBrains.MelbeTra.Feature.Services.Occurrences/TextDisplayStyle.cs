// Stand-in for the product's choice of how the text of an occurrence is shown.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public enum TextDisplayStyle
  {
    Default,
    FqnMaxTrimTrailingParams
  }
}
