// Stand-in for the live templates engine's provider of the UI of the Razor scopes (an engine, not rebuilt).
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.LiveTemplates.Razor
{
  public abstract class RazorScopeCategoryUIProviderBase
  {
    public abstract IScopeOptionsUIBase CreateUI(ITemplateScopePoint point);
  }
}
