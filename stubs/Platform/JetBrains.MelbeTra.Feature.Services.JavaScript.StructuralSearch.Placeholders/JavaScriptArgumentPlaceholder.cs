// Stand-in for the structural search engine's placeholder of JavaScript (an engine, not rebuilt), made with its name.
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders
{
  public class JavaScriptArgumentPlaceholder : Placeholder
  {
    public JavaScriptArgumentPlaceholder(string name) : base(name)
    {
    }
  }
}
