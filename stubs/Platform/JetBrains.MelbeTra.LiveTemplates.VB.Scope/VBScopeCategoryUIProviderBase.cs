// Stand-in for the live templates engine's provider of the UI of the Visual Basic scopes (an engine, not rebuilt).
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.LiveTemplates.VB.Scope
{
  public abstract class VBScopeCategoryUIProviderBase
  {
    public abstract IScopeOptionsUIBase CreateUI(ITemplateScopePoint point);
  }
}
