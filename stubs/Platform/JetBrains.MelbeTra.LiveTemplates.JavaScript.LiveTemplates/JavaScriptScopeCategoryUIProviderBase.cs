// Stand-in for the live templates engine's provider of the UI of the JavaScript scopes (an engine, not rebuilt).
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates
{
  public abstract class JavaScriptScopeCategoryUIProviderBase
  {
    public abstract IScopeOptionsUIBase CreateUI(ITemplateScopePoint point);
  }
}
