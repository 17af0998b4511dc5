// Stand-in for the structural search engine's placeholder of an HTML tag (an engine, not rebuilt): its name and the
// tag names it matches.
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;

namespace JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders
{
  public class HtmlTagPlaceholder : Placeholder
  {
    public HtmlTagPlaceholder(string name, string tagNames) : base(name)
    {
      TagNames = tagNames;
    }

    public string TagNames { get; set; }
  }
}
