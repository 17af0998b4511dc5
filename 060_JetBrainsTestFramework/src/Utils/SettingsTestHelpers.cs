/*
 * Builds a small part catalog and a component container for testing settings.
 * CalculateTypesForPartCatalogWithSettingsKeys collects the given key classes plus each parent
 * reachable through their settings key attributes. CreateCatalogWithSettingsKeys turns that set
 * into a test catalog. CreateContainerForSettingsStore registers the settings components, one
 * writable default storage mount and that catalog, then composes the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.Implementation;
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Settings.Storage.DefaultBody;
using JetBrains.Application.Threading;
using JetBrains.Extension;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Components;
using JetBrains.TestFramework.Settings;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.TestFramework.Utils
{
  public static class SettingsTestHelpers
  {
    [NotNull]
    public static PartCatalog CreateCatalogWithSettingsKey<TKeyClass>(Lifetime lifetime)
    {
      return CreateCatalogWithSettingsKeys(lifetime, typeof (TKeyClass));
    }

    public static PartCatalog CreateCatalogWithSettingsKeys(Lifetime lifetime, [NotNull] params Type[] keyclasses)
    {
      // The catalog is created on a nested lifetime defined under the caller's, so it terminates
      // when the caller's lifetime does.
      return PartCatalogsForTests.
        CreateWithMetadataReaderFromRuntimeTypes(Lifetime.Define(lifetime).Lifetime, CalculateTypesForPartCatalogWithSettingsKeys(keyclasses));
    }

    [NotNull]
    public static JetHashSet<Type> CalculateTypesForPartCatalogWithSettingsKeys([NotNull] Type[] keyclasses)
    {
      if (keyclasses == null) throw new ArgumentNullException("keyclasses");

      var result = new JetHashSet<Type>();

      // Breadth-first walk over parent keys. result.Add returns false for a type already seen, so
      // a shared parent is expanded once. For example, keys A and B with parent P enqueue P twice,
      // but it is added and followed once.
      var queue = new Queue<Type>(keyclasses);
      while (!queue.IsEmpty())
      {
        var type = queue.Dequeue();
        if (result.Add(type))
        {
          // A plain SettingsKeyAttribute wins; the indexed key attribute is consulted only when
          // none is present. A parent of typeof(Missing) is not followed.
          var keyAttribute = type.GetCustomAttributesByType<SettingsKeyAttribute>(false).FirstOrDefault() ??
            (SettingsKeyAttributeBase) type.GetCustomAttributesByType<SettingsIndexedKeyAttribute>(false).FirstOrDefault();
          if (keyAttribute != null && keyAttribute.Parent != typeof (Missing))
            queue.Enqueue(keyAttribute.Parent);
        }
      }
      return result;
    }

    [NotNull]
    public static IComponentContainer CreateContainerForSettingsStore([NotNull] Lifetime lifetime, PartCatalog catalog)
    {
      var container = new ComponentContainer(lifetime, "Sandbox");
      var random = new TestRandom();
      var logger = Logger.Interface;
      // One storage named "Default", mounted at the default path, writable, with ambient priority
      // and always available.
      var mount = new SettingsStorageMountPoint(SettingsStorageFactory.CreateStorage(lifetime, "Default", logger), SettingsStorageMountPoint.MountPath.Default, MountPointFlags.Write,
        SettingsStorageMountPointPriorityClasses.AmbientStorage, IsAvailable.Always, null);
      container.Register<SettingsStore>();
      container.Register<SettingsStorageMountPoints>();
      container.Register<SettingsStorageMountPoints.SelfCheckControlOn>();
      container.Register<SettingsSchema>();
      container.Register<DataContexts>();
      container.Register<ManuallyControlledSettingsChangeDispatch>();
      container.Register<JetBrains.Application.Threading.Invocator>();
      container.Register<SettingsSchemaCollector>();
      container.Register<FindDataRules>();
      container.Register<SettingsStorageProvidersCollection>();
      container.Register<InternKeyPathComponent>();
      container.Register(new ShellPartCatalogSet(catalog));
      container.Register(logger);
      container.Register(random);
      container.Register(new WrapLoggerForSettings(logger));
      // The mount is added by casting the provider's Items to ICollection before the provider is
      // registered.
      var mounts = new Provider<ISettingsStorageMountPoint>(lifetime, "Mounts");
      ((ICollection<ISettingsStorageMountPoint>) mounts.Items).Add(mount);
      container.Register(mounts);
      // Composition runs through ReentrancyGuard.Current.Execute under the name "Compose", after
      // all registrations.
      ReentrancyGuard.Current.Execute("Compose", () => container.Compose());
      return container;
    }
  }
}
