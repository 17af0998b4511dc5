// Stand-in for the structural search engine's reading of a pattern that the user keeps (the engine is not rebuilt): the
// pattern under the indices given, null when there is none.
using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch.Settings
{
  public static class CustomPatternSettingsUtil
  {
    public static CustomPattern ReadCustomPattern(IContextBoundSettingsStore store, IDictionary<SettingsKey, object> keyIndices, ILanguages languages,
      StructuralSearchEngine engine) =>
      store.GetKey<CustomPatternSettings>(SettingsOptimization.OptimizeDefault, keyIndices)?.Pattern;
  }
}
