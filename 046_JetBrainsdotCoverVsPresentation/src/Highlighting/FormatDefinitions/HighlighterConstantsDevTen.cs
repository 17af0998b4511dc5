/*
 * String constants naming the format definitions that highlight definitions are ordered after and
 * before, plus the name of the base definition.
 */
namespace JetBrains.dotCover.Vs.Presentation.Highlighting.FormatDefinitions
{
  internal static class HighlighterConstantsDevTen
  {
    public const string OrderAfter = "MelbeTra Highlight Priority";
    public const string OrderBefore = "MelbeTra Top Priority";
    public const string BaseDefinitionName = "formal language";
  }
}
