/*
 * Reads and writes step filters as indexed entries in a context-bound settings store, keyed by
 * GuidIndex. Each method resolves the indexed key for CppStepIntoFilterSettings and wraps the
 * index in a sub-key dictionary to address a single entry. Values cross the boundary through the
 * conversion helpers, so every read builds a new filter with a freshly compiled regex.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   internal class CppDkmDebuggerSettingsStorage : ICppDkmDebuggerSettingsStorage
   {
      [NotNull] private readonly IContextBoundSettingsStore myContextBoundSettingStore;

      public CppDkmDebuggerSettingsStorage([NotNull] IContextBoundSettingsStore contextBoundSettingStore) {
         myContextBoundSettingStore = contextBoundSettingStore;
      }

      /// <summary>
      /// The index is not checked here; what the store returns for a missing entry decides the
      /// result.
      /// </summary>
      public CppStepIntoFilter GetStepIntoFilter(GuidIndex index) {
         var settingsIndexedKey = myContextBoundSettingStore.Schema.GetIndexedKey<CppStepIntoFilterSettings>();
         var fullSubKey = new Dictionary<SettingsKey, object> { { settingsIndexedKey, index } };

         // The settings entry is converted to a filter object before returning.
         var settings = myContextBoundSettingStore.GetKey<CppStepIntoFilterSettings>(SettingsOptimization.OptimizeDefault, fullSubKey);

         return CppDkmDebuggerSettingStorageConversionUtil.ToCppStepIntoFilter(settings);
      }

      /// <summary>
      /// Overwrites the entry at an existing index with the converted filter fields.
      /// </summary>
      public void SetStepIntoFilter(GuidIndex index, CppStepIntoFilter filter) {
         var settingsIndexedKey = myContextBoundSettingStore.Schema.GetIndexedKey<CppStepIntoFilterSettings>();
         var fullSubKey = new Dictionary<SettingsKey, object> { { settingsIndexedKey, index } };

         var settings = filter.ToCppStepIntoFilterSettings();

         myContextBoundSettingStore.SetKey(settingsIndexedKey, settings, fullSubKey, SettingsOptimization.OptimizeDefault);
      }

      /// <summary>
      /// Creates a fresh random index, registers the indexed key before writing the values, and
      /// returns the index for later Set or Remove calls.
      /// </summary>
      public GuidIndex AddStepIntoFilter(CppStepIntoFilter filter) {
          var settingsIndexedKey = myContextBoundSettingStore.Schema.GetIndexedKey<CppStepIntoFilterSettings>();
          var index = GuidIndex.NewGuid();
          var fullSubKey = new Dictionary<SettingsKey, object> { { settingsIndexedKey, index } };

          myContextBoundSettingStore.CreateIndexedKey(settingsIndexedKey, fullSubKey);

          var settings = filter.ToCppStepIntoFilterSettings();

          myContextBoundSettingStore.SetKey(settingsIndexedKey, settings, fullSubKey, SettingsOptimization.OptimizeDefault);

         return index;
      }

      /// <summary>
      /// Deletes the whole indexed entry; the index is not reused by AddStepIntoFilter, which
      /// always creates a new one.
      /// </summary>
      public void RemoveStepIntoFilter(GuidIndex index) {
         var settingsIndexedKey = myContextBoundSettingStore.Schema.GetIndexedKey<CppStepIntoFilterSettings>();
         var fullSubKey = new Dictionary<SettingsKey, object> { { settingsIndexedKey, index } };

         myContextBoundSettingStore.DeleteIndexedKey(settingsIndexedKey, fullSubKey);
      }

      /// <summary>
      /// Lazy: the store is enumerated and each entry converted only when the result is iterated,
      /// and again on every iteration.
      /// </summary>
      public IEnumerable<KeyValuePair<GuidIndex, CppStepIntoFilter>> GetStepIntoFilters() {
         var pair = myContextBoundSettingStore.EnumIndexedKeys<GuidIndex, CppStepIntoFilterSettings>(null, SettingsOptimization.OptimizeDefault);
         foreach (var p in pair) {
            var guidIndex = p.First;
            var filter = CppDkmDebuggerSettingStorageConversionUtil.ToCppStepIntoFilter(p.Second);
            yield return new KeyValuePair<GuidIndex, CppStepIntoFilter>(guidIndex, filter);
         }
      }

   }
}
