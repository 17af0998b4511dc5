using JetBrains.Application.Settings;

namespace JetBrains.TestFramework.Components.Settings
{
  /// <summary>
  /// Settings key under TestSettingsRoot whose indexed entry keeps values under keys that are objects (ids).
  /// </summary>
  [SettingsKey(typeof(TestSettingsRoot), "Test key A.")]
  public class TestSettingsKeyA
  {
    [SettingsIndexedEntry("Interfaces")]
    public IIndexedEntry<IFoo, bool> Interfaces;
  }
}
