// Stand-in for the structural search engine's placeholder of JavaScript (an engine, not rebuilt), made with its name.
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders
{
  public class JavaScriptExpressionPlaceholder : Placeholder
  {
    public JavaScriptExpressionPlaceholder(string name) : base(name)
    {
    }
  }
}
