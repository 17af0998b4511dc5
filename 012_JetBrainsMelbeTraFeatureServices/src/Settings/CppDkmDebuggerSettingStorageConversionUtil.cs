/*
 * Converts between the persisted settings entry and the in-memory filter, copying the enabled
 * flag, the name and the pattern field by field.
 */
namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   internal static class CppDkmDebuggerSettingStorageConversionUtil
   {
      public static CppStepIntoFilterSettings ToCppStepIntoFilterSettings(this CppStepIntoFilter filter) {
         return new CppStepIntoFilterSettings { IsEnabled = filter.IsEnabled, Name = filter.Name, Pattern = filter.Pattern };
      }

      /// <summary>
      /// Building the filter compiles its pattern, so a stored pattern that is not a valid regex
      /// throws here.
      /// </summary>
      public static CppStepIntoFilter ToCppStepIntoFilter(this CppStepIntoFilterSettings settings) {
         return new CppStepIntoFilter(settings.IsEnabled, settings.Name, settings.Pattern);
      }
   }
}
