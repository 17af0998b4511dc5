// Stand-in for the live templates engine's scope of JavaScript files (an engine, not rebuilt): the range of language
// versions, whether TypeScript files are in it, and the same scope with other values.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Psi.JavaScript.Util;

namespace JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates
{
  public class InJavaScriptFile : ITemplateScopePoint
  {
    public InJavaScriptFile(JavaScriptLanguageLevel minimum, JavaScriptLanguageLevel maximum, bool availableInTypeScript, bool onlyTypeScript)
    {
      MinimumJsLanguageVersion = minimum;
      MaximumJsLanguageVersion = maximum;
      AvailableInTypeScript = availableInTypeScript;
      OnlyTypeScript = onlyTypeScript;
    }

    public JavaScriptLanguageLevel MinimumJsLanguageVersion { get; }

    public JavaScriptLanguageLevel MaximumJsLanguageVersion { get; }

    public bool AvailableInTypeScript { get; }

    public bool OnlyTypeScript { get; }

    public InJavaScriptFile NewInstance(JavaScriptLanguageLevel minimum, JavaScriptLanguageLevel maximum, bool availableInTypeScript, bool onlyTypeScript) =>
      new InJavaScriptFile(minimum, maximum, availableInTypeScript, onlyTypeScript);
  }
}
