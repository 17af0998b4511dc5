/*
 * Schema of one persisted step filter, stored as an entry indexed by GuidIndex under
 * CppDkmDebuggerSettings. IsEnabled defaults to true.
 */
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   [SettingsIndexedKey(typeof(CppDkmDebuggerSettings), "Step filter", typeof(GuidIndex))]
   internal class CppStepIntoFilterSettings
   {
      [SettingsEntry(true, "IsEnabled")]
      public bool IsEnabled;

      [SettingsEntry("", "Name")]
      public string Name;
   
      [SettingsEntry("", "Regular expression")]
      public string Pattern;

   }
}
