// Stand-in for the live templates engine's default scope of a category (an engine, not rebuilt): its main point.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scopes
{
  public static class ScopeCategoryUIProviderEx
  {
    public static IEnumerable<ITemplateScopePoint> BuildDefaultScopes(this IScopeCategoryUIProvider provider) =>
      new ITemplateScopePoint[] {provider.MainPoint};
  }
}
