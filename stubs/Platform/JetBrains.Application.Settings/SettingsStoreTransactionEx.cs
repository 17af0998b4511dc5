// Stand-in for the platform's nested transactions of a settings store and its bound context's mount points: a nested
// transaction is a store of its own that starts with the values of the one it is made on, and lets them go with its
// lifetime; the stand-in's store is one layer, mounted as one mount point of the user's values.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreTransactionEx
  {
    public static ISettingsStore CreateNestedTransaction(this ISettingsStore store, Lifetime lifetime, string name) =>
      AsStore(store).Copy();

    extension(IContextBoundSettingsStore boundStore)
    {
      public IEnumerable<SettingsStorageMountPoint> InvolvedMountPoints =>
        new[] {new SettingsStorageMountPoint(AsStore(boundStore), SettingsStorageMountPointFlags.None)};

      public SettingsStore SettingsStore => AsStore(boundStore);
    }

    private static SettingsStore AsStore(object store) =>
      store as SettingsStore ?? throw new ArgumentException("Only the stand-in's settings store has transactions and mount points.", nameof(store));
  }
}
