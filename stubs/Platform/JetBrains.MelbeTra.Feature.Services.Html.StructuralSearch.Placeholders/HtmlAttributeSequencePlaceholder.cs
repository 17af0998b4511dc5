// Stand-in for the structural search engine's placeholder of HTML (an engine, not rebuilt), made without a name.
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;

namespace JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders
{
  public class HtmlAttributeSequencePlaceholder : Placeholder
  {
    public HtmlAttributeSequencePlaceholder() : base(null)
    {
    }
  }
}
