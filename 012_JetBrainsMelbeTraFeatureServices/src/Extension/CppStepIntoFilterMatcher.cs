/*
 * Reports whether a name matches the regex of any enabled step-into filter in the settings.
 * Disabled filters are skipped, and with no filters the result is false.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension
{
  public static class CppStepIntoFilterMatcher
  {
    public static bool IsNameFiltered([NotNull] ICppDkmDebuggerSettingsImmutableStorage cache, [NotNull] string name) =>
      cache.GetStepIntoFilters().Any(pair => pair.Value.IsEnabled && pair.Value.Regex.IsMatch(name));
  }
}
