/*
 * Extends the read-only filter storage with changes. Adding a filter returns a GuidIndex, the same
 * key type that setting and removing a filter take.
 */
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
  public interface ICppDkmDebuggerSettingsStorage : ICppDkmDebuggerSettingsImmutableStorage
  {
    GuidIndex AddStepIntoFilter([NotNull] CppStepIntoFilter filter);
    void SetStepIntoFilter(GuidIndex index, [NotNull] CppStepIntoFilter filter);
    void RemoveStepIntoFilter(GuidIndex index);
  }
}
