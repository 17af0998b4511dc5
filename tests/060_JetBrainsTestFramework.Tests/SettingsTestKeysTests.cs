/*
 * Runs the settings engine's test-key assertion helpers against fresh in-memory stores. It also
 * checks that the test shell's migration manager runs the catalog's migrators on a mounted layer.
 * MarkingMigrator, marked with MigrateSettings, writes a known value, so the test can tell
 * migration ran on that layer alone.
 */
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.Upgrade;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Components.Settings;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>The test environment of the settings' tests.</summary>
  public interface ISettingsTestsEnvZone : ITestsEnvZone
  {
  }

  /// <summary>A migrator of the test assembly: it marks the layer it migrates.</summary>
  [MigrateSettings]
  public sealed class MarkingMigrator : ISettingsMigrator
  {
    /// <summary>
    /// Writes "migrated" into the Name entry of the layer being migrated.
    /// </summary>
    public void Migrate(ISettingsStorageMountPoint mount) =>
      mount.Store.SetValue((TestSettingsMappedKeyAFields k) => k.Name, "migrated");
  }

  /// <summary>The settings engine's test keys, read and written through their helpers in the test shell's settings store.</summary>
  [TestFixture]
  public class SettingsTestKeysTests : TestEnvironmentAssembly<ISettingsTestsEnvZone>
  {
    /// <summary>
    /// An empty optimization, for AssertDefaults, which needs one.
    /// </summary>
    private sealed class DefaultOptimization : ISettingsOptimization
    {
    }

    /// <summary>A settings store of its own for each check, as the settings' sandbox makes one.</summary>
    private static ISettingsStore Store() => new SettingsStore();

    [Test]
    public void TheTestKeysReadTheirDefaultsAndWhatIsWritten()
    {
      // Each helper gets a new store, so values one helper writes cannot change the defaults
      // another one reads.
      TestSettingsKeyWithEnums.AssertDefaults(Store(), new DefaultOptimization());
      TestSettingsKeyWithEnums.AssertSetGet(Store());
      TestSettingsMappedKeyA.AssertSetThenGetEntriesInIndexedKeys(Store());
      TestSettingsMappedKeyA.AssertSetEntriesInIndexedKeysThenEnumIndices(Store());
    }

    [Test]
    public void TheNullablesKeyReadsTheDefaultsOfItsEntries()
    {
      TestSettingsKeyWithNullables.AssertDefaults(Store());
    }

    [Test]
    public void TheOneToSetMapKeepsASetOfValuesForEachIndex()
    {
      TestOneToSetMapSetting.AssertGetWithoutSet(Store());
      TestOneToSetMapSetting.AssertSetGet(Store());
      TestOneToSetMapSetting.AssertRemoveOne(Store());
      TestOneToSetMapSetting.AssertRemoveIndex(Store());
      TestOneToSetMapSetting.AssertKeys(Store());
      TestOneToSetMapSetting.AssertInterfaces(Store());
    }

    [Test]
    public void TheMigrationManagerOfTestsRunsTheCatalogsMigratorsOnAMount()
    {
      var shell = WaitForStartedTestShell();
      Assert.That(shell.GetComponents<JetBrains.Application.Configuration.Upgrade.GlobalSettingsUpgrade>(), Is.Empty, "the tests' shell hides the upgrade");
      // Single also asserts that the shell holds exactly one such manager.
      var manager = shell.GetComponents<TestSettingsMigrationManager>().Single();
      var layer = new SettingsStore();

      // Migration runs on a bare store mounted with no flags, outside any settings layer of the
      // shell.
      manager.RunAllMigrators(new SettingsStorageMountPoint(layer, SettingsStorageMountPointFlags.None));

      Assert.That(layer.GetValue((TestSettingsMappedKeyAFields k) => k.Name), Is.EqualTo("migrated"));
    }
  }
}
