/*
 * Keeps a per-solution snapshot of all step filters, rebuilt from the solution settings whenever
 * the settings store reports a change. Readers take no lock; each rebuild replaces the whole
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   [SolutionComponent]
   internal class CppDkmDebuggerSettingsCache : ICppDkmDebuggerSettingsImmutableStorage
   {
      [NotNull] private readonly ISolution mySolution;
      /// <summary>
      /// The reference is swapped, not mutated, so a reader sees either the old or the new complete
      /// dictionary.
      /// </summary>
      private volatile IDictionary<GuidIndex, CppStepIntoFilter> myStepIntoFilters;

      [NotNull] private readonly object myUpdateLock = new object();

      public CppDkmDebuggerSettingsCache([NotNull] Lifetime lifetime, [NotNull] ISolution solution, [NotNull] ISettingsStore settingsStore) {
         mySolution = solution;

         settingsStore.Changed.Advise(lifetime, args => UpdateCache());

         // Initial fill, so reads work before any change event arrives.
         UpdateCache();
      }

      public CppStepIntoFilter GetStepIntoFilter(GuidIndex index) {
         // Throws KeyNotFoundException for an index that is not in the current snapshot.
         return myStepIntoFilters[index];
      }

      public IEnumerable<KeyValuePair<GuidIndex, CppStepIntoFilter>> GetStepIntoFilters() {
         return myStepIntoFilters;
      }

      private void UpdateCache() {
         // The lock only serialises rebuilds triggered by concurrent change events.
         lock (myUpdateLock) {
            var storage = new CppDkmDebuggerSettingsStorage(mySolution.GetSettingsStore());
            myStepIntoFilters = storage.GetStepIntoFilters().ToDictionary(p => p.Key, p => p.Value);
         }
      }
   }
}
