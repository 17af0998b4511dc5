// Stand-in for the live templates engine's provider of the UI of the Visual Basic scopes (an engine, not rebuilt): its
// main point is a Visual Basic file of the least version.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.LiveTemplates.VB.Context;

namespace JetBrains.MelbeTra.LiveTemplates.VB.Scope
{
  public abstract class VBScopeCategoryUIProviderBase : IScopeCategoryUIProvider
  {
    public TemplateScopePoint MainPoint => new InVBFile(default(JetBrains.MelbeTra.Psi.VB.Impl.VBLanguageLevel));

    public abstract IScopeOptionsUIBase CreateUI(ITemplateScopePoint point);
  }
}
