// Stand-in for the live templates engine's provider of the UI of the global and project scopes: a scope point's options
// UI (none by default).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public abstract class GlobalProjectScopeCategoryUIProviderBase
  {
    public virtual IScopeOptionsUIBase CreateUI(ITemplateScopePoint point) => null;
  }
}
