// Stand-in for the unit test framework's settings of test runs: the folder the tests start in.
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  [SettingsKey(typeof(Missing), "Unit testing settings")]
  public class UnitTestingSettings
  {
    [SettingsEntry(false, "Run tests from a custom folder instead of the projects' output folders")]
    public bool UseCustomStartDirectory;

    [SettingsEntry("", "The custom folder tests run from")]
    public string CustomStartDirectory;
  }
}
