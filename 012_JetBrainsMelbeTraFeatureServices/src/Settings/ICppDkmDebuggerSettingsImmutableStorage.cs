/*
 * Gives read-only access to step-into filters keyed by GuidIndex: fetch one filter by its index,
 * or enumerate all index–filter pairs, as the matcher does.
 */
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
  public interface ICppDkmDebuggerSettingsImmutableStorage
  {
    [NotNull]
    CppStepIntoFilter GetStepIntoFilter(GuidIndex index);

    [JetBrains.Annotations.NotNull]
    IEnumerable<KeyValuePair<GuidIndex, CppStepIntoFilter>> GetStepIntoFilters();
  }
}
