/*
 * Settings schema types and static checks that exercise indexed keys in an ISettingsStore, plus a
 * migration manager that gathers migrators and can apply them on demand. TestSettingsRoot is the
 * schema root, TestSettingsMappedKeyA is indexed by Guid under it, and
 * TestSettingsMappedKeyAFields is indexed by string under A, giving a two-level index. The two
 * static methods write, read back, enumerate and delete entries through that hierarchy and throw
 * InvalidOperationException on any mismatch. TestSettingsMigrationManager records one runtime-data
 * entry per migrator as catalogs appear, and RunAllMigrators later applies every recorded migrator
 * to a given mount.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Settings.Upgrade;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Utils;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Storage;
using JetBrains.Util.Threading;
using NUnit.Framework;
using Should;

namespace JetBrains.TestFramework.Components.Settings
{
  /// <summary>
  /// Indexed by a Guid value, nested under TestSettingsRoot.
  /// </summary>
  [SettingsIndexedKey(typeof(TestSettingsRoot), "Test mapping key.", typeof (Guid))]
  public class TestSettingsMappedKeyA
  {
    public enum ItemFlags
    {
      Left,
      Right,
      Lost,
      Found
    }

    [SettingsEntry(null, "ItemName")]
    public string Name;

    [SettingsEntry(null, "ItemFlags")]
    public ItemFlags Flags;

    /// <summary>
    /// Writes Name under a Guid index, reads it back through the same index dictionary and then
    /// through explicit indices built by SettingsIndexedKeyUtil; both reads must equal the written
    /// string.
    /// </summary>
    public static void AssertSetThenGetEntriesInIndexedKeys(ISettingsStore store)
    {
      // All reads and writes in this method go through one transient application-wide binding.
      var settingsOptimization = store.BindToContextTransient(ContextRange.ApplicationWide, BindToContextFlags.Normal);

      // given a predefined data
      const string name = "Hello";
      // Both methods use this same Guid, so running them against one store addresses the same A
      // instance.
      var guid = new Guid("A0B593FA-11EC-4F4F-BB76-97D06E9E32DB");
      // Maps the A key to its index value; passing it selects the single A instance for this Guid.
      var guidKey = new Dictionary<SettingsKey, object> { {store.Schema.GetKey<TestSettingsMappedKeyA>(), guid} };

      // when set data
      settingsOptimization.CreateIndexedKey<TestSettingsMappedKeyA>(guidKey);
      // The indexed key is created first, then the entry is written with the same index
      // dictionary.
      settingsOptimization.SetValue((TestSettingsMappedKeyA k) => k.Name, name, guidKey);

      // than get data
      var nameFromKey = settingsOptimization.GetValue((TestSettingsMappedKeyA k) => k.Name, guidKey);

      // verify result
      if (nameFromKey != name) throw new InvalidOperationException("Value mismatch.");

      // now create explicit key index
      var indices = SettingsIndexedKeyUtil.CreateKeyIndices<TestSettingsMappedKeyA, Guid>(store, guid);

      // use explicit indices to do the same
      var nameFromIndices = settingsOptimization.GetValue((TestSettingsMappedKeyA k) => k.Name, indices);
      
      // verify result again
      if (nameFromIndices != nameFromKey) throw new InvalidOperationException("Value mismatch.");
    }

    /// <summary>
    /// Stores a set of index entries using specified dictionary keys, then utilizes stored keys enumeration. 
    /// Asserts that the result is the same.
    /// </summary>
    public static void AssertSetEntriesInIndexedKeysThenEnumIndices(ISettingsStore store)
    {
      // Supplies the random index strings and integer values.
      var rnd = new TestRandom();

      // Every store call below uses this empty data context.
      var dataContext = store.DataContexts.Empty;

      const string name = "Hello";
      var guid = new Guid("A0B593FA-11EC-4F4F-BB76-97D06E9E32DB");
      // Gives the parent A instance an entry before child Fields instances are added beneath it.
      store.SetValue(dataContext, (TestSettingsMappedKeyA k) => k.Name, name, new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid } });

      // Because values are assigned with master[key] = val, a repeated random key keeps only its
      // latest value, mirroring the overwritten store entry.
      var master = new Dictionary<string/*session key*/, int/*value*/>();

      TestLimits.Repeat(() => {
        // add indices
        string key;
        // Null is rejected as a Dictionary key, so the loop draws again until the string is
        // non-null.
        do
          key = rnd.NextString();
        while (key == null);

        var val = rnd.Next();

        master[key] = val;

        // Two-level index: the Guid selects the A instance and the string selects the Fields
        // instance under it.
        var keyValues = new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid }, { store.Schema.GetKey<TestSettingsMappedKeyAFields>(), key } };
        store.
          BindToContextTransient(ContextRange.ApplicationWide, BindToContextFlags.Normal).
          CreateIndexedKey<TestSettingsMappedKeyAFields>(keyValues);
        store.SetValue(dataContext, (TestSettingsMappedKeyAFields k) => k.Degree, val, keyValues);
      });

      // verify the keys are the same
      var foundKeys = store.EnumKeyIndices(dataContext, (SettingsIndexedKey)store.Schema.GetKey<TestSettingsMappedKeyAFields>(), new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid } }).Cast<string>().ToList();
      // The enumerated child indices under this Guid must match exactly the keys recorded in
      // master.
      CollectionUtil.AssertEquivalentTo(foundKeys, master.Keys);

      foreach (var k in foundKeys)
      {
        // assert each key is referred to the right value
        var foundValue = store.GetValue(dataContext, (TestSettingsMappedKeyAFields k2) => k2.Degree, new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid }, { store.Schema.GetKey<TestSettingsMappedKeyAFields>(), k } });
        // Each enumerated key must read back the last value written for it.
        if (foundValue != master[k])
          throw new InvalidOperationException(string.Format("Value mismatch."));
      }

      // delete the keys
      foreach (var k in master.Keys)
      {
        var keyValues = new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid }, { store.Schema.GetKey<TestSettingsMappedKeyAFields>(), k } };
        // Removes only the Fields instances; the A entry holding Name stays, so the final
        // enumeration should come back empty.
        store.
          BindToContextTransient(ContextRange.ApplicationWide, BindToContextFlags.Normal).
          DeleteIndexedKey(store.Schema.GetIndexedKey<TestSettingsMappedKeyAFields>(), keyValues);
      }

      // verify there is no enumeration result left
      if (store.EnumKeyIndices(dataContext, (SettingsIndexedKey)store.Schema.GetKey<TestSettingsMappedKeyAFields>(), new Dictionary<SettingsKey, object> { { store.Schema.GetKey<TestSettingsMappedKeyA>(), guid } }).Cast<string>().Any())
        throw new InvalidOperationException("Unexpected key indices after keys deletion.");
    }
  }

  /// <summary>
  /// Indexed by a string value, nested under TestSettingsMappedKeyA.
  /// </summary>
  [SettingsIndexedKey(typeof(TestSettingsMappedKeyA), "Test mapping key fields.", typeof (string))]
  public class TestSettingsMappedKeyAFields
  {
    [SettingsEntry(null, "ItemFieldName")]
    public string Name;

    [SettingsEntry(null, "ItemFieldType")]
    public string Type;

    [SettingsEntry(null, "ItemFieldValue")]
    public string Value;

    [SettingsEntry(null, "ItemFieldValue")]
    public int Degree;
  }

  [SettingsKey(typeof(Missing), "Test Schema Root.")]
  public class TestSettingsRoot
  {
  }

  [ShellComponent]
  public class TestSettingsMigrationManager : SettingsMigrationManager
  {
    [NotNull]
    private readonly ISettingsStore myStore;
    [NotNull]
    private readonly IComponentContainer myContainer;
    private IExceptionThrowingLogger myLogger;
    /// <summary>
    /// Filled by the constructor's catalog view; each entry pairs a migrator type and its catalog
    /// lifetime with precomputed runtime data.
    /// </summary>
    private IDictionary<MigratorAndLifetime, MigratorRuntimeData> myMapMigratorToData = new Dictionary<MigratorAndLifetime, MigratorRuntimeData>();

    public TestSettingsMigrationManager(
      [NotNull] Lifetime lifetimeUnsync,
      [NotNull] ISettingsStore store,
      [NotNull] ISettingsLogger settingslogger,
      [NotNull] ShellPartCatalogSet catalogset,
      [NotNull] IComponentContainer container,
      [NotNull] IThreading threading,
      [Optional] ManualOverride manualOverride)
      : base(lifetimeUnsync, store, settingslogger, catalogset, container, threading, manualOverride)
    {
      myStore = store;
      myContainer = container;
      myLogger = settingslogger.Logger;

      // collect all migrators, watch for their lifetime chages

      catalogset.Catalogs.View(lifetimeUnsync, (lifeCatalog, catalog) =>
      {
        // One synchronized lifetime is shared by all migrators from the same catalog.
        var synLifetime = new SynchronizedLifetime(lifeCatalog);
        foreach (var mg in catalog.GetPartsWithAttribute<MigrateSettingsAttribute>())
        {
          var mi = new MigratorAndLifetime()
          {
            MigratorType = mg,
            SynLifetime = synLifetime
          };
          // Each migrator is instantiated and its data computed as soon as its catalog appears,
          // not when migrations run.
          var migrator = CreateMigratorInstance(lifeCatalog, mi.MigratorType, container, myLogger);
          var data = GetMigratorData(migrator, store, myLogger);
          // The entry is added with the catalog's lifetime, which ties it to that catalog.
          myMapMigratorToData.Add(lifeCatalog, mi, data);
        }
      });
    }

    /// <summary>
    /// Applies every recorded migrator to the mount, using the given store or, when it is null, the
    /// store passed to the constructor.
    /// </summary>
    public void RunAllMigrators(ISettingsStorageMountPoint mount, ISettingsStore store = null)
    {
      // The lifetime ends when the lambda returns, which also ends every per-migrator synchronized
      // lifetime created below.
      Lifetime.Using(lifetime =>
      {
        // spawn a new migrator
        foreach (var p in myMapMigratorToData)
        {
          var synLifetime = new SynchronizedLifetime(lifetime);
          var ma = new MountAndLifetime()
          {
            Mount = mount,
            SynLifetime = synLifetime
          };
          ApplyMigratorToMount(p.Key, p.Value, ma, null, store ?? myStore, myContainer, myLogger);
        }
      });
    }
  }
}
