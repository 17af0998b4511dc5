/*
 * Builds the options UI for a template scope point: points of the project-with-reference kind get
 * a references configuration, and all other points get null.
 */
using JetBrains.Application.Parts;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope
{
  [ScopeCategoryUIProvider(Instantiation.DemandAnyThreadUnsafe,
    Priority = 100d, ScopeFilter = ScopeFilter.ProjectScope)]
  public class GlobalProjectScopeCategoryUIProvider : GlobalProjectScopeCategoryUIProviderBase
  {
    public override IScopeOptionsUIBase CreateUI(ITemplateScopePoint point)
    {
      var projectWithReference = point as InProjectWithReference;
      // The as-cast gives null both for a null point and for any other point type, so those cases
      // reach the null return.
      if (projectWithReference != null)
      {
        return new ProjectReferencesScopeConfig(projectWithReference);
      }

      return null;
    }
  }
}
