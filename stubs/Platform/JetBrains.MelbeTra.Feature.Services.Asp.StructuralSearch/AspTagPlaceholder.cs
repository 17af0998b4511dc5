// Stand-in for the structural search engine's placeholder of an ASP.NET control's tag (an engine, not rebuilt): the type
// of control it matches, set by its editor.
using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;

namespace JetBrains.MelbeTra.Feature.Services.Asp.StructuralSearch
{
  public class AspTagPlaceholder : HtmlTagPlaceholder
  {
    public AspTagPlaceholder(string name, string tagNames, string controlType, bool includeDerived) : base(name, tagNames)
    {
      ControlType = controlType;
      IncludeDerived = includeDerived;
    }

    public string ControlType { get; set; }

    public bool IncludeDerived { get; set; }
  }
}
