/*
 * Declares the settings key under PatternsAndTemplatesSettingsKey that the indexed step filter
 * entries hang from.
 */
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Resources.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   [SettingsKey(typeof(PatternsAndTemplatesSettingsKey), "C++ debug-specific settings")]
   internal class CppDkmDebuggerSettings
   {
   }
}
